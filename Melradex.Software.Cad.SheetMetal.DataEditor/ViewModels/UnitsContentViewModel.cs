using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;
using Melradex.Software.Cad.SheetMetal.DataEditor.Utility;
using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels.BaseClasses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using CommonServiceLocator;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
    /// <summary>
    /// View model of the units content.
    /// </summary>
    public class UnitsContentViewModel : OptionsContentViewModelBase
    {
        #region Fields

        /// <summary>
        /// Highest decimal-place counts offered. The setters reject larger values, and the label
        /// dictionaries hold keys 0 through these.
        /// </summary>
        private const int MaxLengthDecimalPlaces = 8;
        private const int MaxAngleDecimalPlaces = 10;

        /// <summary>
        /// Strategy for the current unit system. LengthUnit and AvailableLengthUnits go through it,
        /// so replacing it changes which field and list they use.
        /// </summary>
        private IUnitSystemType unitSystemType;

        private readonly Dictionary<LengthPhysicalUnit, string> availableMetricLengthUnits = new Dictionary<LengthPhysicalUnit, string>();
        private readonly Dictionary<LengthPhysicalUnit, string> availableImperialLengthUnits = new Dictionary<LengthPhysicalUnit, string>();

        /// <summary>
        /// A unit is kept for each system, so switching systems in the dialog and back keeps the
        /// earlier choice for each.
        /// </summary>
        private LengthPhysicalUnit metricLengthUnit;
        private LengthPhysicalUnit imperialLengthUnit;

        private readonly Dictionary<AnglePhysicalUnit, string> availableAngleUnits = new Dictionary<AnglePhysicalUnit, string>();

        private AnglePhysicalUnit angleUnit;

        private int lengthDecimalPlaces;
        private readonly Dictionary<int, string> availableLengthDecimalPlaces = new Dictionary<int, string>();
        private int angleDecimalPlaces;
        private readonly Dictionary<int, string> availableAngleDecimalPlaces = new Dictionary<int, string>();

        private DelegateCommand setMetricUnitSystemCommand;
        private DelegateCommand setImperialUnitSystemCommand;

        #endregion

        #region Initialisation

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitsContentViewModel"/> class.
        /// </summary>
        public UnitsContentViewModel()
        {
            this.Title = Localization.GetLocalizedMelradexMessage(60426, "Einheiten");

            // available length units
            this.availableMetricLengthUnits.Add(LengthPhysicalUnit.Create("mm"), Localization.GetLocalizedMelradexMessage(60427, "Millimeter (mm)"));
            this.availableMetricLengthUnits.Add(LengthPhysicalUnit.Create("cm"), Localization.GetLocalizedMelradexMessage(60428, "Zentimeter (cm)"));
            this.availableMetricLengthUnits.Add(LengthPhysicalUnit.Create("m"), Localization.GetLocalizedMelradexMessage(60429, "Meter (m)"));

            this.availableImperialLengthUnits.Add(LengthPhysicalUnit.Create("in"), Localization.GetLocalizedMelradexMessage(60430, "Inch (in)"));
            this.availableImperialLengthUnits.Add(LengthPhysicalUnit.Create("ft"), Localization.GetLocalizedMelradexMessage(60431, "Feet (ft)"));
            this.availableImperialLengthUnits.Add(LengthPhysicalUnit.Create("yd"), Localization.GetLocalizedMelradexMessage(60432, "Yard (yd)"));

            // unit system
            if (ApplicationSettings.UnitSystemType == UnitSystemFlags.Metric)
            {
                this.unitSystemType = new MetricUnitSystem(this);
                this.metricLengthUnit = ApplicationSettings.LengthUnit;
                // The inactive system gets its first listed unit, so switching to it shows a valid
                // selection.
                this.imperialLengthUnit = this.availableImperialLengthUnits.Keys.First();

                // set default value if the configured unit is not available
                if (!this.availableMetricLengthUnits.ContainsKey(this.metricLengthUnit))
                {
                    this.metricLengthUnit = this.availableMetricLengthUnits.Keys.First();
                }
            }
            else if (ApplicationSettings.UnitSystemType == UnitSystemFlags.Imperial)
            {
                this.unitSystemType = new ImperialUnitSystem(this);
                this.metricLengthUnit = this.availableMetricLengthUnits.Keys.First();
                this.imperialLengthUnit = ApplicationSettings.LengthUnit;

                // set default value if the configured unit is not available
                if (!this.availableImperialLengthUnits.ContainsKey(this.imperialLengthUnit))
                {
                    this.imperialLengthUnit = this.availableImperialLengthUnits.Keys.First();
                }
            }
            else if (ApplicationSettings.UnitSystemType == UnitSystemFlags.All)
            {
                // With this strategy LengthUnit and AvailableLengthUnits throw, so metric or
                // imperial must be chosen before they are read or OK is pressed.
                this.unitSystemType = new AllUnitSystems(this);
                this.metricLengthUnit = this.availableMetricLengthUnits.Keys.First();
                this.imperialLengthUnit = this.availableImperialLengthUnits.Keys.First();
            }
            else
            {
                // Any other flag value stops construction here.
                throw new NotImplementedException("The system supports only the metric and the imperial unit system. ");
            }

            // available angle units
            this.availableAngleUnits.Add(AnglePhysicalUnit.Create("°"), Localization.GetLocalizedMelradexMessage(60433, "Grad (°)"));
            this.availableAngleUnits.Add(AnglePhysicalUnit.Create("rad"), Localization.GetLocalizedMelradexMessage(60434, "Radiant (rad)"));

            // angle unit
            this.angleUnit = ApplicationSettings.AngleUnit;

            // set default value if the configured unit is not available
            if (!this.AvailableAngleUnits.ContainsKey(this.angleUnit))
            {
                // A stored angle unit not in the list falls back to the first listed unit.
                this.angleUnit = this.AvailableAngleUnits.Keys.First();
            }

            // available decimal places for length
            this.lengthDecimalPlaces = ApplicationSettings.LengthNumberOfDecimalPlaces;

            // Labels show a sample value with i digits. With "." as separator, key 0 is "0", 1 is
            // "0.1", 3 is "0.123" and 8 is "0.12345678". The separator comes from the current
            // culture, so a "," culture gives "0,123".
            string label = "0" +
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            for (int i = 0; i <= MaxLengthDecimalPlaces; i++)
            {
                if (i > 0)
                {
                    // label keeps growing across iterations, so each label extends the previous one,
                    // and the loop must count upwards.
                    label += i.ToString();
                    this.availableLengthDecimalPlaces.Add(i, label);
                }
                else
                {
                    this.availableLengthDecimalPlaces.Add(i, "0");
                }
            }

            // available decimal places for angle
            this.angleDecimalPlaces = ApplicationSettings.AngleNumberOfDecimalPlaces;

            // Reset, because label still holds the longest length label.
            label = "0" +
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Same labelling for angles, with keys 0 to MaxAngleDecimalPlaces; the tenth digit is
            // a 0, so each label has exactly i digits.
            for (int i = 0; i <= MaxAngleDecimalPlaces; i++)
            {
                if (i > 0)
                {
                    label += (i % 10).ToString();
                    this.availableAngleDecimalPlaces.Add(i, label);
                }
                else
                {
                    this.availableAngleDecimalPlaces.Add(i, "0");
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unit system of this view model.
        /// </summary>
        public UnitSystemFlags UnitSystemType
        {
            // return the type of the current unit system
            get { return this.unitSystemType.UnitSystem; }
        }

        /// <summary>
        /// Gets or sets the length unit of unit system of this view model.
        /// </summary>
        public LengthPhysicalUnit LengthUnit
        {
            // Reads the field of the active system and throws while AllUnitSystems is active.
            get { return this.unitSystemType.LengthUnit; }
            set { this.unitSystemType.LengthUnit = value; }
        }

        /// <summary>
        /// Gets the length units of the unit system of this view model.
        /// </summary>
        public Dictionary<LengthPhysicalUnit, string> AvailableLengthUnits
        {
            get { return this.unitSystemType.AvailableLengthUnits; }
        }

        /// <summary>
        /// Gets or sets the decimal places for length.
        /// </summary>
        public int LengthDecimalPlaces
        {
            get { return this.lengthDecimalPlaces; }
            set
            {
                // Out-of-range values are ignored silently and the previous count stays.
                if (value >= 0 && value <= MaxLengthDecimalPlaces)
                {
                    this.lengthDecimalPlaces = value;
                }
            }
        }

        /// <summary>
        /// Gets the decimal places for length.
        /// </summary>
        public Dictionary<int, string> AvailableLengthDecimalPlaces { get { return this.availableLengthDecimalPlaces; } }

        /// <summary>
        /// Gets or sets the angle unit of the unit system.
        /// </summary>
        public AnglePhysicalUnit AngleUnit
        {
            get { return this.angleUnit; }
            set
            {
                // Null is ignored, so the current unit stays.
                if (value != null)
                {
                    this.angleUnit = value;
                }
            }
        }


        /// <summary>
        /// Gets the angle units of the unit system of this view model.
        /// </summary>
        public Dictionary<AnglePhysicalUnit, string> AvailableAngleUnits
        {
            get
            {
                return this.availableAngleUnits;
            }
        }

        /// <summary>
        /// Gets or sets the decimal places for angle.
        /// </summary>
        public int AngleDecimalPlaces
        {
            get { return this.angleDecimalPlaces; }
            set
            {
                // Out-of-range values are ignored silently and the previous count stays.
                if (value >= 0 && value <= MaxAngleDecimalPlaces)
                {
                    this.angleDecimalPlaces = value;
                }
            }
        }
        /// <summary>
        /// Gets the decimal places for angle.
        /// </summary>
        public Dictionary<int, string> AvailableAngleDecimalPlaces { get { return this.availableAngleDecimalPlaces; } }

        /// <summary>
        /// Gets the command to set the metric unit system.
        /// </summary>
        public ICommand SetMetricUnitSystemCommand
        {
            get
            {
                // Created on first access. Later reads return the same instance.
                if (this.setMetricUnitSystemCommand == null)
                {
                    this.setMetricUnitSystemCommand = new DelegateCommand(this.SetMetricUnitSystemAction, this.CanSetMetricUnitSystemAction);
                }

                return this.setMetricUnitSystemCommand;
            }
        }

        /// <summary>
        /// Gets the command to set the imperial unit system.
        /// </summary>
        public ICommand SetImperialUnitSystemCommand
        {
            get
            {
                if (this.setImperialUnitSystemCommand == null)
                {
                    this.setImperialUnitSystemCommand = new DelegateCommand(this.SetImperialUnitSystemAction, this.CanSetImperialUnitSystemAction);
                }

                return this.setImperialUnitSystemCommand;
            }
        }

        /// <summary>
        /// Gets the application settings.
        /// </summary>
        protected IApplicationSettings ApplicationSettings
        {
            get
            {
                // In design mode the global services are not available.
                if (!DesignMode.IsInDesignMode)
                {
                    // Resolved again on every access to this property.
                    return ServiceLocator.Current.GetInstance<IApplicationSettings>();
                }
                else
                {
                    // Each design-mode access creates a new instance.
                    return new ApplicationSettings();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a value indicating whether the metric unit system can be set.
        /// </summary>
        /// <returns>Returns a value indicating whether the metric unit system can be set.</returns>
        protected virtual bool CanSetMetricUnitSystemAction()
        {
            return true;
        }

        /// <summary>
        /// Sets the metric unit system.
        /// </summary>
        protected virtual void SetMetricUnitSystemAction()
        {
            // Checked again, so a direct call from a subclass follows the same rule as the
            // command.
            if (this.CanSetMetricUnitSystemAction())
            {
                // The new strategy works on this view model's fields, so the metric unit picked
                // earlier is kept.
                this.unitSystemType = new MetricUnitSystem(this);

                this.OnPropertyChanged(() => UnitSystemType);
                // Raised before LengthUnit, so a bound selector gets the new list before its
                // selection is refreshed.
                this.OnPropertyChanged(() => this.AvailableLengthUnits);
                this.OnPropertyChanged(() => LengthUnit);
            }
        }

        /// <summary>
        /// Returns a value indicating whether the imperial unit system can be set.
        /// </summary>
        /// <returns>Returns a value indicating whether the imperial unit system can be set.</returns>
        protected virtual bool CanSetImperialUnitSystemAction()
        {
            return true;
        }

        /// <summary>
        /// Sets the imperial unit system.
        /// </summary>
        protected virtual void SetImperialUnitSystemAction()
        {
            if (this.CanSetImperialUnitSystemAction())
            {
                // The new strategy works on this view model's fields, so the imperial unit picked
                // earlier is kept.
                this.unitSystemType = new ImperialUnitSystem(this);


                this.OnPropertyChanged(() => UnitSystemType);
                // Raised before LengthUnit, so a bound selector gets the new list before its
                // selection is refreshed.
                this.OnPropertyChanged(() => this.AvailableLengthUnits);
                this.OnPropertyChanged(() => LengthUnit);
            }
        }

        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        public override bool OnOkAction()
        {
            // Marks the application busy before settings are written and events are published.
            ServiceLocator.Current.GetInstance<IBusyState>().SetBusy();

            // Compared before the save below overwrites the stored system. Moving it after the
            // save would always give false.
            var requestCloseConfiguration = ApplicationSettings.UnitSystemType != this.unitSystemType.UnitSystem;

            // save modified values
            ApplicationSettings.UnitSystemType = this.unitSystemType.UnitSystem;
            // Reads through the active strategy and throws if AllUnitSystems is still active.
            ApplicationSettings.LengthUnit = this.LengthUnit;
            ApplicationSettings.AngleUnit = this.AngleUnit;
            ApplicationSettings.LengthNumberOfDecimalPlaces = this.lengthDecimalPlaces;
            ApplicationSettings.AngleNumberOfDecimalPlaces = this.angleDecimalPlaces;

            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            if (requestCloseConfiguration)
            {
                // Only the repository registered as "LocalContext" gets the new allowed system.
                IRepository repository =
                    ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext);

                // Set before the close request is published, so handlers that read the
                // repository see the new system.
                repository.AllowedUnitSystem = ApplicationSettings.UnitSystemType;

                // Published only when the unit system changed. Open configurations are then
                // cleared.
                CloseContentEventArgs eventArgs = new CloseContentEventArgs(CloseContentRequest.Immediately);
                eventAggregator.GetEvent<CloseContentEvent>().Publish(eventArgs);
            }

            // Published on every OK, even when no value changed.
            eventAggregator.GetEvent<UnitsChangedEvent>().Publish(new EventArgs());

            return true;
        }

        #endregion

        #region UnitSystemType (inner)

        /// <summary>
        /// Strategy for the selected unit system. Implementations keep no units of their own and
        /// work on the owning view model's fields.
        /// </summary>
        private interface IUnitSystemType
        {
            UnitSystemFlags UnitSystem { get; }
            LengthPhysicalUnit LengthUnit { get; set; }
            Dictionary<LengthPhysicalUnit, string> AvailableLengthUnits { get; }
        }

        /// <summary>
        /// Routes the length unit and list to the metric field and dictionary.
        /// </summary>
        private class MetricUnitSystem : IUnitSystemType
        {
            #region Fields

            /// <summary>
            /// Owning view model, whose private fields this class reads and writes.
            /// </summary>
            private UnitsContentViewModel context;

            #endregion

            #region Initialisation

            /// <summary>
            /// Initializes a new instance of the <see cref="MetricUnitSystem"/> class.
            /// </summary>
            internal MetricUnitSystem(UnitsContentViewModel context)
            {
                this.context = context;
            }

            #endregion

            #region Properties

            #region IUnitSystemType Members

            /// <summary>
            /// Gets the unit system of this type.
            /// </summary>
            public UnitSystemFlags UnitSystem
            {
                get { return UnitSystemFlags.Metric; }
            }

            /// <summary>
            /// Gets or sets the length unit of the unit system of this type.
            /// </summary>
            public LengthPhysicalUnit LengthUnit
            {
                get { return this.context.metricLengthUnit; }
                set
                {
                    // Null is ignored, so the current metric unit stays.
                    if (value != null)
                    {
                        this.context.metricLengthUnit = value;
                    }
                }
            }

            /// <summary>
            /// Gets the length units of the unit system of this type.
            /// </summary>
            public Dictionary<LengthPhysicalUnit, string> AvailableLengthUnits
            {
                get
                {
                    return this.context.availableMetricLengthUnits;
                }
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// Routes the length unit and list to the imperial field and dictionary.
        /// </summary>
        private class ImperialUnitSystem : IUnitSystemType
        {
            #region Fields

            private UnitsContentViewModel context;

            #endregion

            #region Initialisation

            /// <summary>
            /// Initializes a new instance of the <see cref="ImperialUnitSystem"/> class.
            /// </summary>
            internal ImperialUnitSystem(UnitsContentViewModel context)
            {
                this.context = context;
            }

            #endregion

            #region Properties

            #region IUnitSystemType Members

            /// <summary>
            /// Gets the unit system of this type.
            /// </summary>
            public UnitSystemFlags UnitSystem
            {
                get { return UnitSystemFlags.Imperial; }
            }

            /// <summary>
            /// Gets or sets the length unit of the unit system of this type.
            /// </summary>
            public LengthPhysicalUnit LengthUnit
            {
                get { return this.context.imperialLengthUnit; }
                set
                {
                    // Null is ignored, so the current imperial unit stays.
                    if (value != null)
                    {
                        this.context.imperialLengthUnit = value;
                    }
                }
            }

            /// <summary>
            /// Gets the length units of the unit system of this type.
            /// </summary>
            public Dictionary<LengthPhysicalUnit, string> AvailableLengthUnits
            {
                get
                {
                    return this.context.availableImperialLengthUnits;
                }
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// Stands for metric and imperial together. Only UnitSystem works; the length members
        /// throw.
        /// </summary>
        private class AllUnitSystems : IUnitSystemType
        {
            #region Fields

            private UnitsContentViewModel context;

            #endregion

            #region Initialisation

            /// <summary>
            /// Initializes a new instance of the <see cref="AllUnitSystems"/> class.
            /// </summary>
            internal AllUnitSystems(UnitsContentViewModel context)
            {
                this.context = context;
            }

            #endregion

            #region Properties

            #region IUnitSystemType Members

            /// <summary>
            /// Gets the unit system of this type.
            /// </summary>
            public UnitSystemFlags UnitSystem
            {
                get { return UnitSystemFlags.All; }
            }

            /// <summary>
            /// Gets or sets the length unit of the unit system of this type.
            /// </summary>
            public LengthPhysicalUnit LengthUnit
            {
                // Any read or write of the length unit throws while this system is active.
                get { throw new NotImplementedException("Metric and imperial unit system are not supported parallelly. "); }
                set { throw new NotImplementedException("Metric and imperial unit system are not supported parallelly. "); }
            }

            /// <summary>
            /// Gets the length units of the unit system of this type.
            /// </summary>
            public Dictionary<LengthPhysicalUnit, string> AvailableLengthUnits
            {
                get
                {
                    throw new NotImplementedException("Metric and imperial unit system are not supported parallelly. ");
                }
            }
            #endregion

            #endregion
        }

        #endregion
    }
}
