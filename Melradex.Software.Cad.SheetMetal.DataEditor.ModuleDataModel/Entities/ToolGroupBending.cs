using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// The measured bends of one sheet with one die group and one piston group.
    /// </summary>
    [Serializable]
    public class ToolGroupBending : SheetMetalEntity, IToolGroupBending
    {
        private ISheet sheet;
        private IToolDieGroup toolDieGroup;
        private IToolPistonGroup toolPistonGroup;
        private IToolGroupBending toolGroupBendingData;
        private readonly ObservableCollection<IToolGroupBending> toolGroupBendings = new ObservableCollection<IToolGroupBending>();
        private readonly ObservableCollection<IToolGroupBendingMeasurements> measurements = new ObservableCollection<IToolGroupBendingMeasurements>();

        public ISheet Sheet
        {
            get { return sheet; }
            set { SetParent(ref sheet, value, owner => owner.ToolGroupBendings); }
        }

        public IToolDieGroup ToolDieGroup
        {
            get { return toolDieGroup; }
            set { SetParent(ref toolDieGroup, value, owner => owner.ToolGroupBendings); }
        }

        public IToolPistonGroup ToolPistonGroup
        {
            get { return toolPistonGroup; }
            set { SetParent(ref toolPistonGroup, value, owner => owner.ToolGroupBendings); }
        }

        public IToolGroupBending ToolGroupBendingData
        {
            get { return toolGroupBendingData; }
            set { SetParent(ref toolGroupBendingData, value, owner => owner.ToolGroupBendings); }
        }

        public ObservableCollection<IToolGroupBending> ToolGroupBendings
        {
            get { return toolGroupBendings; }
        }

        public ObservableCollection<IToolGroupBendingMeasurements> ToolGroupBendingMeasurements
        {
            get { return measurements; }
        }

        public bool HasMeasurements
        {
            get { return measurements.Count > 0; }
        }

        /// <summary>
        /// A bending has no validation rules of its own, so its errors never change.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// A bending has no validation rules of its own.
        /// </summary>
        public bool HasErrors
        {
            get { return false; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Creates a copy without the lists.
        /// </summary>
        public IToolGroupBending Copy()
        {
            return CopyEntity<ToolGroupBending>();
        }

        /// <summary>
        /// A hem (inclusive angle 0) takes the hem measurement nearest to the target radius, but at
        /// least minRadiusForHem; without one, the radius of the pre-bend at preBendAngleForHem
        /// (at least minRadiusForHem) and the DIN 6935 shortening at 0°. Other angles interpolate
        /// the measurements and fall back to DIN 6935 with the target radius when they do not
        /// bracket the angle.
        /// </summary>
        public bool TryGetShorteningAndProductionRadius(double inclusiveAngle, double targetRadius, double minRadiusForHem, double preBendAngleForHem, double? angularEps, out double shortening, out double productionRadius, out double usedLowerAngle, out double usedGreaterAngle, out bool usedDinFormulary)
        {
            var eps = angularEps ?? Precisions.PrecisionDoubleType;
            usedDinFormulary = false;
            if (Math.Abs(inclusiveAngle) <= eps)
            {
                var hemRadius = Math.Max(targetRadius, minRadiusForHem);
                var hem = measurements.Where(m => m.IsHemMeasurement && m.ProductionRadius >= minRadiusForHem)
                    .OrderBy(m => Math.Abs(m.ProductionRadius - hemRadius)).FirstOrDefault();
                if (hem != null)
                {
                    shortening = hem.Shortening;
                    productionRadius = hem.ProductionRadius;
                    usedLowerAngle = usedGreaterAngle = hem.InclusiveAngle;
                    return true;
                }

                double preBendShortening;
                usedDinFormulary = true;
                if (!TryInterpolate(preBendAngleForHem, targetRadius, eps, out preBendShortening, out productionRadius, out usedLowerAngle, out usedGreaterAngle))
                {
                    productionRadius = targetRadius;
                    usedLowerAngle = usedGreaterAngle = preBendAngleForHem;
                }

                productionRadius = Math.Max(productionRadius, minRadiusForHem);
                return TryGetDinShortening(0, productionRadius, out shortening);
            }

            if (TryInterpolate(inclusiveAngle, targetRadius, eps, out shortening, out productionRadius, out usedLowerAngle, out usedGreaterAngle))
            {
                return true;
            }

            usedDinFormulary = true;
            productionRadius = targetRadius;
            usedLowerAngle = usedGreaterAngle = inclusiveAngle;
            return TryGetDinShortening(inclusiveAngle, targetRadius, out shortening);
        }

        /// <summary>
        /// Interpolates the measured shortening over the inclusive angle; at each measured angle the
        /// bend whose radius is nearest to targetRadius counts.
        /// </summary>
        public bool TryGetShortening(double inclusiveAngle, double targetRadius, double? angularEps, out double shortening)
        {
            double radius, lowerAngle, greaterAngle;
            return TryInterpolate(inclusiveAngle, targetRadius, angularEps ?? Precisions.PrecisionDoubleType, out shortening, out radius, out lowerAngle, out greaterAngle);
        }

        /// <summary>
        /// Interpolates the measured production radius over the inclusive angle.
        /// </summary>
        public bool TryGetProductionRadius(double inclusiveAngle, double? angularEps, out double productionRadius)
        {
            double shortening, lowerAngle, greaterAngle;
            return TryInterpolate(inclusiveAngle, double.NaN, angularEps ?? Precisions.PrecisionDoubleType, out shortening, out productionRadius, out lowerAngle, out greaterAngle);
        }

        /// <summary>
        /// The production radius of the hem measurement nearest to targetRadius.
        /// </summary>
        public bool TryGetBestProductionRadiusForHem(double targetRadius, out double productionRadius)
        {
            var hem = measurements.Where(m => m.IsHemMeasurement).OrderBy(m => Math.Abs(m.ProductionRadius - targetRadius)).FirstOrDefault();
            productionRadius = hem != null ? hem.ProductionRadius : double.NaN;
            return hem != null;
        }

        public IList<double> GetInclusiveAnglesList()
        {
            return Interpolation.DistinctSorted(measurements.Select(m => m.InclusiveAngle));
        }

        public IList<double> GetRadiiList()
        {
            return Interpolation.DistinctSorted(measurements.Select(m => m.ProductionRadius));
        }

        internal override IEnumerable<SheetMetalEntity> Dependents()
        {
            return measurements.Concat<object>(toolGroupBendings).Cast<SheetMetalEntity>();
        }

        /// <summary>
        /// Interpolates over the inclusive angle; at each measured angle the bend whose radius is
        /// nearest to targetRadius counts (the first one when targetRadius is NaN).
        /// </summary>
        internal bool TryInterpolate(double inclusiveAngle, double targetRadius, double angularEps, out double shortening, out double productionRadius, out double usedLowerAngle, out double usedGreaterAngle)
        {
            var rows = measurements.GroupBy(m => m.InclusiveAngle)
                .Select(group => group.OrderBy(m => double.IsNaN(targetRadius) ? 0 : Math.Abs(m.ProductionRadius - targetRadius)).First());
            IToolGroupBendingMeasurements lower, greater;
            if (!Interpolation.TryBracket(rows, m => m.InclusiveAngle, inclusiveAngle, angularEps, out lower, out greater))
            {
                shortening = productionRadius = usedLowerAngle = usedGreaterAngle = double.NaN;
                return false;
            }

            usedLowerAngle = lower.InclusiveAngle;
            usedGreaterAngle = greater.InclusiveAngle;
            shortening = Interpolation.Linear(inclusiveAngle, usedLowerAngle, lower.Shortening, usedGreaterAngle, greater.Shortening);
            productionRadius = Interpolation.Linear(inclusiveAngle, usedLowerAngle, lower.ProductionRadius, usedGreaterAngle, greater.ProductionRadius);
            return true;
        }

        private bool TryGetDinShortening(double inclusiveAngle, double radius, out double shortening)
        {
            shortening = double.NaN;
            return sheet != null && Interpolation.TryGetDinShortening(inclusiveAngle, radius, sheet.Thickness, out shortening);
        }
    }

    /// <summary>
    /// One measured bend; a bend to an inclusive angle of 0 is a hem.
    /// </summary>
    [Serializable]
    public class ToolGroupBendingMeasurements : SheetMetalEntity, IToolGroupBendingMeasurements
    {
        private double inclusiveAngle;
        private double productionRadius;
        private double shortening;
        private IToolGroupBending toolGroupBending;

        public double InclusiveAngle
        {
            get { return inclusiveAngle; }
            set { SetValidated(ref inclusiveAngle, value); }
        }

        public double ProductionRadius
        {
            get { return productionRadius; }
            set { SetValidated(ref productionRadius, value); }
        }

        public double Shortening
        {
            get { return shortening; }
            set { SetValidated(ref shortening, value); }
        }

        public bool IsHemMeasurement
        {
            get { return Math.Abs(inclusiveAngle) <= Precisions.PrecisionDoubleType; }
        }

        public IToolGroupBending ToolGroupBending
        {
            get { return toolGroupBending; }
            set { SetParent(ref toolGroupBending, value, owner => owner.ToolGroupBendingMeasurements); }
        }

        [field: NonSerialized]
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            get { return GetErrors(null).Cast<string>().Any(); }
        }

        /// <summary>
        /// The messages of the broken Range rules declared on IToolGroupBendingMeasurements; a
        /// null or empty name gives those of all properties.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            return typeof(IToolGroupBendingMeasurements).GetProperties()
                .Where(property => string.IsNullOrEmpty(propertyName) || property.Name == propertyName)
                .SelectMany(property => property.GetCustomAttributes(typeof(ValidationAttribute), true).Cast<ValidationAttribute>()
                    .Where(rule => !rule.IsValid(property.GetValue(this))).Select(rule => rule.FormatErrorMessage(property.Name)))
                .ToList();
        }

        /// <summary>
        /// Creates a copy without the ToolGroupBending.
        /// </summary>
        public IToolGroupBendingMeasurements Copy()
        {
            var copy = CopyEntity<ToolGroupBendingMeasurements>();
            copy.toolGroupBending = null;
            copy.ErrorsChanged = null;
            return copy;
        }

        private void SetValidated(ref double field, double value, [CallerMemberName] string propertyName = null)
        {
            Set(ref field, value, propertyName);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
