using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    /// <summary>
    /// Dialog on the parameter values of a component; when it chooses the component from the catalogue
    /// it also names the new documents.
    /// </summary>
    public abstract class ComponentDialogCommand : DialogCommand<Component>
    {
        #region Private Attributes

        private static readonly List<string> UnitSystems = new List<string> { "mm", "in" };

        private Component _component;
        private string _lengthUnit;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the dialog on <paramref name="component"/>, or on one chosen from the catalogue when it is null;
        /// shown in <paramref name="units"/>, or in a unit system chosen in the dialog when they are null.
        /// </summary>
        protected ComponentDialogCommand(EventHandler<EventArgs<Component>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle,
            string title, Component component, BaseUnits units)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, title)
        {
            ChoosesUnits = units == null;
            _lengthUnit = ChoosesUnits ? UnitSystems[0] : units.LengthUnit;
            Folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (component == null)
            {
                Definitions = LoadCatalogue().SubTemplatesRecursive.ToList();
            }
            else
            {
                Component = component;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// True when the unit system is chosen in the dialog.
        /// </summary>
        public bool ChoosesUnits { get; private set; }

        /// <summary>
        /// Length units of the unit systems offered (MMGS, IPS).
        /// </summary>
        public List<string> LengthUnits
        {
            get { return UnitSystems; }
        }

        /// <summary>
        /// The component whose values are edited; choosing one shows its values and proposes its name.
        /// </summary>
        public Component Component
        {
            get { return _component; }
            set
            {
                // A list losing its selection sets null; the component stays.
                if (value != null)
                {
                    _component = value;
                    _lengthUnit = ChoosesUnits ? value.Units.LengthUnit : _lengthUnit;
                    Name = value.Name;
                    ShowValues();
                }
            }
        }

        /// <summary>
        /// Length unit the values are shown in and the component is built in.
        /// </summary>
        public string LengthUnit
        {
            get { return _lengthUnit; }
            set
            {
                // A list losing its selection sets null; the unit stays.
                if (value != null)
                {
                    _lengthUnit = value;
                    ShowValues();
                }
            }
        }

        /// <summary>
        /// Values of the component's parameters.
        /// </summary>
        public List<ParameterValue> Values { get; private set; }

        /// <summary>
        /// Name of the new component; the root document gets it as file name, the others with their template's name appended.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Folder of the new documents.
        /// </summary>
        public string Folder { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets the entered values (and, for a chosen component, the names of its new documents) into the component.
        /// </summary>
        protected override Component BuildResult()
        {
            if (_component == null)
            {
                throw new InvalidOperationException("Choose a component.");
            }
            Values.ForEach(value => value.Apply());
            if (ChoosesDefinition)
            {
                NameDocuments();
            }
            _component.Units = new BaseUnits(_lengthUnit, "°");
            return _component;
        }

        #endregion

        #region Private Methods

        private void ShowValues()
        {
            if (_component != null)
            {
                Values = _component.Parameters.Select(parameter => new ParameterValue(parameter, new BaseUnits(_lengthUnit, "°"))).ToList();
                OnDataChanged();
            }
        }

        private void NameDocuments()
        {
            if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Folder) || Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new InvalidOperationException("Enter a file name and the folder of the new component.");
            }
            foreach (ComponentDoc document in _component.Components)
            {
                string fileName = document == _component.RootComponent ? Name + document.TemplateFile.Extension : Name + "_" + document.TemplateFile.Name;
                document.File = new FileInfo(Path.Combine(Folder, fileName));
                if (document.File.Exists)
                {
                    throw new InvalidOperationException(string.Format("The file '{0}' exists already.", document.File.FullName));
                }
            }
            _component.Name = Name;
        }

        #endregion
    }

    /// <summary>
    /// Dialog creating a component from a catalogue definition: values, unit system, name and folder.
    /// </summary>
    public class CreateComponentCommand : ComponentDialogCommand
    {
        /// <summary>
        /// Creates the dialog on the catalogue at <see cref="Config.LibraryPath"/>.
        /// </summary>
        public CreateComponentCommand(EventHandler<EventArgs<Component>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, "Create Component", null, null)
        {
        }

        /// <summary>
        /// Creates the dialog without help.
        /// </summary>
        public CreateComponentCommand(EventHandler<EventArgs<Component>> okHandler, EventHandler cancelHandler, IntPtr ownerWindowHandle)
            : this(okHandler, cancelHandler, null, ownerWindowHandle)
        {
        }
    }

    /// <summary>
    /// Dialog creating a component to insert into an assembly, in the assembly's units.
    /// </summary>
    public class InsertComponentCommand : ComponentDialogCommand
    {
        /// <summary>
        /// Creates the dialog on the catalogue, shown and built in <paramref name="units"/>.
        /// </summary>
        public InsertComponentCommand(EventHandler<EventArgs<Component>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle, BaseUnits units)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, "Insert Component", null, units)
        {
        }
    }

    /// <summary>
    /// Dialog changing the parameter values of an existing component.
    /// </summary>
    public class EditComponentCommand : ComponentDialogCommand
    {
        /// <summary>
        /// Creates the dialog on <paramref name="component"/>, shown in its units; OK gives the same component.
        /// </summary>
        public EditComponentCommand(EventHandler<EventArgs<Component>> okHandler, EventHandler cancelHandler, EventHandler helpHandler, IntPtr ownerWindowHandle, Component component)
            : base(okHandler, cancelHandler, helpHandler, ownerWindowHandle, "Edit Component", component, component.Units)
        {
        }
    }
}
