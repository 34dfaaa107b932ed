/*
 * Holds the bending data of one sheet on one machine as three tables of child rows: shortening
 * cells keyed by inclusive angle and radius, Z shortening rows keyed by offset, and production
 * radius rows keyed by inclusive angle. Each lookup finds the two rows Interpolation.TryBracket
 * returns around the requested key, then passes them to Interpolation.Linear. A lookup that finds
 * no rows returns false and leaves its numbers NaN. Parent references go through SetParent, so
 * setting a row's MachineBending also adds the row to the matching collection here.
 * GetRadiusDeviation repeats TryGetShortening once per radius, and Sheet uses it to rank bendings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// The bending tables of one sheet on one machine.
    /// </summary>
    [Serializable]
    public class MachineBending : SheetMetalEntity, IMachineBending
    {
        private ISheet sheet;
        private IMachine machine;
        /// <summary>
        /// A parent reference whose owner collection is MachineBendings, so one bending can sit
        /// under another bending.
        /// </summary>
        private IMachineBending machineBendingData;
        /// <summary>
        /// Filled by SetParent whenever another bending's MachineBendingData is set to this one.
        /// </summary>
        private readonly ObservableCollection<IMachineBending> machineBendings = new ObservableCollection<IMachineBending>();
        private readonly ObservableCollection<IMachineBendingShortening> shortenings = new ObservableCollection<IMachineBendingShortening>();
        private readonly ObservableCollection<IMachineBendingZShortening> zShortenings = new ObservableCollection<IMachineBendingZShortening>();
        private readonly ObservableCollection<IMachineBendingProductionRadius> productionRadii = new ObservableCollection<IMachineBendingProductionRadius>();

        public ISheet Sheet
        {
            get { return sheet; }
            // SetParent removes this bending from the old sheet's MachineBendings and adds it to
            // the new sheet's. Setting null only removes it.
            set { SetParent(ref sheet, value, owner => owner.MachineBendings); }
        }

        public IMachine Machine
        {
            get { return machine; }
            set { SetParent(ref machine, value, owner => owner.MachineBendings); }
        }

        public IMachineBending MachineBendingData
        {
            get { return machineBendingData; }
            set { SetParent(ref machineBendingData, value, owner => owner.MachineBendings); }
        }

        public ObservableCollection<IMachineBending> MachineBendings
        {
            get { return machineBendings; }
        }

        public ObservableCollection<IMachineBendingShortening> MachineBendingShortenings
        {
            get { return shortenings; }
        }

        public ObservableCollection<IMachineBendingZShortening> MachineBendingZShortenings
        {
            get { return zShortenings; }
        }

        public ObservableCollection<IMachineBendingProductionRadius> MachineBendingProductionRadii
        {
            get { return productionRadii; }
        }

        /// <summary>
        /// Counts every cell, including cells whose Shortening is null, so a table of empty cells
        /// still reports true.
        /// </summary>
        public bool HasShorteningTable
        {
            get { return shortenings.Count > 0; }
        }

        public bool HasZShorteningTable
        {
            get { return zShortenings.Count > 0; }
        }

        public bool HasProductionRadiusTable
        {
            get { return productionRadii.Count > 0; }
        }

        /// <summary>
        /// Copies the bending without its tables and variants.
        /// </summary>
        public IMachineBending Copy()
        {
            // The copy gets a new Id and empty tables. It keeps Sheet, Machine and
            // MachineBendingData, but it is not added to their collections, because the fields are
            // cloned without going through SetParent.
            return CopyEntity<MachineBending>();
        }

        /// <summary>
        /// Takes the radius row closest to radius within linearEps and interpolates over the
        /// inclusive angle between the filled cells of that row. The neutral axis is never used.
        /// </summary>
        public bool TryGetShortening(double inclusiveAngle, double radius, double? linearEps, double? angularEps, out double shortening, out double usedRadius, out double usedLowerAngle, out double usedGreaterAngle, out double usedLowerShortening, out double usedGreaterShortening, out bool usedNeutralAxis)
        {
            // Every number starts as NaN, so a false return leaves all of them NaN.
            // usedNeutralAxis is false on every path.
            shortening = usedRadius = usedLowerAngle = usedGreaterAngle = usedLowerShortening = usedGreaterShortening = double.NaN;
            usedNeutralAxis = false;
            // Cells without a value are dropped first, so an empty cell can neither supply a
            // radius nor serve as a bracket.
            var cells = shortenings.Where(cell => cell.Shortening.HasValue).ToList();
            // Keeps only the one distinct radius nearest to the request, within linearEps. For
            // example, with radii 1, 2 and 3, a request for 2.4 and eps 0.5, only 2 qualifies,
            // because 3 is 0.6 away. With eps 1, both qualify and 2 is kept as the nearer. On a
            // tie, the radius that DistinctSorted lists first wins, because OrderBy is stable.
            var radii = Interpolation.DistinctSorted(cells.Select(cell => cell.Radius))
                .Where(r => Math.Abs(r - radius) <= (linearEps ?? Precisions.PrecisionDoubleType))
                .OrderBy(r => Math.Abs(r - radius)).Take(1).ToList();
            IMachineBendingShortening lower, greater;
            // Cells belong to the chosen row only if they lie within the fixed precision of its
            // radius, not within linearEps. The angle bracket uses angularEps, or the same
            // precision when angularEps is null.
            if (radii.Count == 0 || !Interpolation.TryBracket(
                cells.Where(cell => Math.Abs(cell.Radius - radii[0]) <= Precisions.PrecisionDoubleType),
                cell => cell.InclusiveAngle, inclusiveAngle, angularEps ?? Precisions.PrecisionDoubleType, out lower, out greater))
            {
                return false;
            }

            // The outs are filled only after both the radius and the angle bracket were found, so
            // lower and greater are non-null here.
            usedRadius = radii[0];
            usedLowerAngle = lower.InclusiveAngle;
            usedGreaterAngle = greater.InclusiveAngle;
            usedLowerShortening = lower.Shortening.Value;
            usedGreaterShortening = greater.Shortening.Value;
            shortening = Interpolation.Linear(inclusiveAngle, usedLowerAngle, usedLowerShortening, usedGreaterAngle, usedGreaterShortening);
            return true;
        }

        /// <summary>
        /// Interpolates the production radius table over the inclusive angle.
        /// </summary>
        public bool TryGetProductionRadius(double inclusiveAngle, double? angularEps, out double productionRadius)
        {
            IMachineBendingProductionRadius lower, greater;
            // Brackets over the whole production radius table. Nothing is filtered by radius.
            var found = Interpolation.TryBracket(productionRadii, row => row.InclusiveAngle, inclusiveAngle, angularEps ?? Precisions.PrecisionDoubleType, out lower, out greater);
            productionRadius = found ? Interpolation.Linear(inclusiveAngle, lower.InclusiveAngle, lower.ProductionRadius, greater.InclusiveAngle, greater.ProductionRadius) : double.NaN;
            return found;
        }

        /// <summary>
        /// Interpolates the Z shortening table over the offset.
        /// </summary>
        public bool TryGetZShortening(double offset, out double zShortening)
        {
            IMachineBendingZShortening lower, greater;
            // Unlike the other lookups, the Z table takes no tolerance from the caller and always
            // brackets with the fixed precision.
            var found = Interpolation.TryBracket(zShortenings, row => row.Offset, offset, Precisions.PrecisionDoubleType, out lower, out greater);
            zShortening = found ? Interpolation.Linear(offset, lower.Offset, lower.ZShortening, greater.Offset, greater.ZShortening) : double.NaN;
            return found;
        }

        /// <summary>
        /// The axes come from all cells, including empty ones, so an angle listed here may still
        /// fail in TryGetShortening.
        /// </summary>
        public IList<double> GetInclusiveAnglesList()
        {
            return Interpolation.DistinctSorted(shortenings.Select(cell => cell.InclusiveAngle));
        }

        public IList<double> GetRadiiList()
        {
            return Interpolation.DistinctSorted(shortenings.Select(cell => cell.Radius));
        }

        /// <summary>
        /// The distance from targetRadius to the nearest radius row that gives a shortening at the
        /// angle; NaN if none does.
        /// </summary>
        internal double GetRadiusDeviation(double inclusiveAngle, double targetRadius)
        {
            // Discarded outs that TryGetShortening requires.
            double shortening, usedRadius, lowerAngle, greaterAngle, lowerShortening, greaterShortening;
            bool neutralAxis;
            // Each distinct radius is tried on its own row, because null eps limits matching to
            // that radius. Radii that cannot bracket the angle are skipped, and the smallest
            // distance to targetRadius is returned. For example, with radii 1, 2 and 3 where row 2
            // cannot bracket the angle, a target of 2.2 gives distances 1.2 and 0.8, so the result
            // is 0.8. With no usable row, DefaultIfEmpty yields NaN.
            return GetRadiiList()
                .Where(r => TryGetShortening(inclusiveAngle, r, null, null, out shortening, out usedRadius, out lowerAngle, out greaterAngle, out lowerShortening, out greaterShortening, out neutralAxis))
                .Select(r => Math.Abs(r - targetRadius)).DefaultIfEmpty(double.NaN).Min();
        }

        internal override IEnumerable<SheetMetalEntity> Dependents()
        {
            // Concat<object> joins collections of different element interfaces. The Cast requires
            // every element to derive from SheetMetalEntity.
            return shortenings.Concat<object>(zShortenings).Concat(productionRadii).Concat(machineBendings).Cast<SheetMetalEntity>();
        }
    }

    /// <summary>
    /// One cell of the shortening table.
    /// </summary>
    [Serializable]
    public class MachineBendingShortening : SheetMetalEntity, IMachineBendingShortening
    {
        private double inclusiveAngle;
        private double radius;
        /// <summary>
        /// Null marks an empty cell, which TryGetShortening skips.
        /// </summary>
        private double? shortening;
        private IMachineBending machineBending;

        public double InclusiveAngle
        {
            get { return inclusiveAngle; }
            set { Set(ref inclusiveAngle, value); }
        }

        public double Radius
        {
            get { return radius; }
            set { Set(ref radius, value); }
        }

        public double? Shortening
        {
            get { return shortening; }
            set { Set(ref shortening, value); }
        }

        public IMachineBending MachineBending
        {
            get { return machineBending; }
            // SetParent moves this cell between the old and new owners' MachineBendingShortenings.
            set { SetParent(ref machineBending, value, owner => owner.MachineBendingShortenings); }
        }

        public IMachineBendingShortening Copy()
        {
            // The copy keeps the same MachineBending reference but is not added to that bending's
            // table.
            return CopyEntity<MachineBendingShortening>();
        }
    }

    /// <summary>
    /// One row of the Z shortening table.
    /// </summary>
    [Serializable]
    public class MachineBendingZShortening : SheetMetalEntity, IMachineBendingZShortening
    {
        private double offset;
        private double zShortening;
        private IMachineBending machineBending;

        public double Offset
        {
            get { return offset; }
            set { Set(ref offset, value); }
        }

        public double ZShortening
        {
            get { return zShortening; }
            set { Set(ref zShortening, value); }
        }

        public IMachineBending MachineBending
        {
            get { return machineBending; }
            // SetParent moves this row between the old and new owners' MachineBendingZShortenings.
            set { SetParent(ref machineBending, value, owner => owner.MachineBendingZShortenings); }
        }

        public IMachineBendingZShortening Copy()
        {
            return CopyEntity<MachineBendingZShortening>();
        }
    }

    /// <summary>
    /// One row of the production radius table.
    /// </summary>
    [Serializable]
    public class MachineBendingProductionRadius : SheetMetalEntity, IMachineBendingProductionRadius
    {
        private double inclusiveAngle;
        private double productionRadius;
        private IMachineBending machineBending;

        public double InclusiveAngle
        {
            get { return inclusiveAngle; }
            set { Set(ref inclusiveAngle, value); }
        }

        public double ProductionRadius
        {
            get { return productionRadius; }
            set { Set(ref productionRadius, value); }
        }

        public IMachineBending MachineBending
        {
            get { return machineBending; }
            // SetParent moves this row between the old and new owners'
            // MachineBendingProductionRadii.
            set { SetParent(ref machineBending, value, owner => owner.MachineBendingProductionRadii); }
        }

        public IMachineBendingProductionRadius Copy()
        {
            return CopyEntity<MachineBendingProductionRadius>();
        }
    }
}
