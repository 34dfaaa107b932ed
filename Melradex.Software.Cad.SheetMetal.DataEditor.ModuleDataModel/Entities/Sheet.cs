/*
 * Represents one material at one thickness. A sheet owns tool group bendings, machine bendings,
 * default tool pairs and a dictionary of attribute values. The Material setter goes through
 * SetParent, which keeps Material.Sheets in step. The query methods filter the collections by
 * machine name or by tool and group names. The ranking methods pass a per-bending radius deviation
 * to Interpolation.Best: MachineBending.GetRadiusDeviation for machine bendings and
 * ToolGroupBending.TryInterpolate for tool group bendings.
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
    /// A material at one thickness, with its attribute values, bending tables and default tools.
    /// </summary>
    [Serializable]
    public class Sheet : SheetMetalEntity, ISheet
    {
        private string name;
        private double thickness;
        private IMaterial material;
        private string importedOldMelradexMaterialName;
        private UnitSystemFlags allowedUnitSystem;
        /// <summary>
        /// Keyed by definition entity. CopyEntity gives a copy its own dictionary with the same
        /// entries.
        /// </summary>
        private Dictionary<AttributeDefinition, object> attributeValues = new Dictionary<AttributeDefinition, object>();
        private readonly ObservableCollection<IToolGroupBending> toolGroupBendings = new ObservableCollection<IToolGroupBending>();
        private readonly ObservableCollection<IMachineBending> machineBendings = new ObservableCollection<IMachineBending>();
        private readonly ObservableCollection<IDefaultToolPair> defaultToolPairs = new ObservableCollection<IDefaultToolPair>();

        public Sheet(string name, double thickness, UnitSystemFlags allowedUnitSystem)
        {
            this.name = name;
            this.thickness = thickness;
            this.allowedUnitSystem = allowedUnitSystem;
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public double Thickness
        {
            get { return thickness; }
            set { Set(ref thickness, value); }
        }

        public IMaterial Material
        {
            get { return material; }
            // SetParent removes this sheet from the old material's Sheets and adds it to the new
            // one's.
            set { SetParent(ref material, value, owner => owner.Sheets); }
        }

        public string ImportedOldMelradexMaterialName
        {
            get { return importedOldMelradexMaterialName; }
            set { Set(ref importedOldMelradexMaterialName, value); }
        }

        public UnitSystemFlags AllowedUnitSystem
        {
            get { return allowedUnitSystem; }
            set { Set(ref allowedUnitSystem, value); }
        }

        public ObservableCollection<IToolGroupBending> ToolGroupBendings
        {
            get { return toolGroupBendings; }
        }

        public ObservableCollection<IMachineBending> MachineBendings
        {
            get { return machineBendings; }
        }

        public ObservableCollection<IDefaultToolPair> DefaultToolPairs
        {
            get { return defaultToolPairs; }
        }

        /// <summary>
        /// The values set through attribute definitions.
        /// </summary>
        internal Dictionary<AttributeDefinition, object> AttributeValues
        {
            get { return attributeValues; }
        }

        /// <summary>
        /// The definitions that hold a value for this sheet.
        /// </summary>
        public ICollection<IAttributeDefinition> GetAllAttributeDefinitions()
        {
            // Returns a snapshot of the keys. A definition whose stored value is null still
            // counts.
            return attributeValues.Keys.Cast<IAttributeDefinition>().ToList();
        }

        /// <summary>
        /// Copies the sheet with its attribute values but without its collections.
        /// </summary>
        public ISheet Copy()
        {
            // The Material reference is kept, but the copy is not added to Material.Sheets.
            return CopyEntity<Sheet>();
        }

        public ICollection<IToolGroupBending> GetToolGroupBendings(string toolPistonGroupName, string toolDieGroupName, bool searchGroupsOnly)
        {
            // Both sides must match. A null name matches any bending, including one without that
            // group.
            return toolGroupBendings.Where(bending =>
                Matches(bending.ToolPistonGroup, toolPistonGroupName, searchGroupsOnly, group => group.ToolPistons)
                && Matches(bending.ToolDieGroup, toolDieGroupName, searchGroupsOnly, group => group.ToolDies)).ToList();
        }

        /// <summary>
        /// The bendings on the named machine; null gives all.
        /// </summary>
        public ICollection<IMachineBending> GetMachineBendings(string machineName)
        {
            // A bending with no machine appears only when machineName is null.
            return machineBendings.Where(bending => machineName == null || (bending.Machine != null && bending.Machine.Name == machineName)).ToList();
        }

        public ICollection<IMachineBending> GetMachineShorteningTables(string machineName)
        {
            return GetMachineBendings(machineName).Where(bending => bending.HasShorteningTable).ToList();
        }

        public ICollection<IMachineBending> GetMachineZShorteningTables(string machineName)
        {
            return GetMachineBendings(machineName).Where(bending => bending.HasZShorteningTable).ToList();
        }

        public ICollection<IMachineBending> GetMachineProductionRadiusTables(string machineName)
        {
            return GetMachineBendings(machineName).Where(bending => bending.HasProductionRadiusTable).ToList();
        }

        /// <summary>
        /// Rates each bending by its radius row nearest to targetRadius that gives a shortening at
        /// the angle; minRadiusDeviation is NaN when no bending gives one.
        /// </summary>
        public ICollection<IMachineBending> GetBestMachineBendings(double inclusiveAngle, double targetRadius, double linearEps, out double minRadiusDeviation)
        {
            // The cast requires each bending to be the concrete MachineBending class. A bending
            // with no usable radius row is rated NaN.
            return Interpolation.Best(machineBendings, bending => ((MachineBending)bending).GetRadiusDeviation(inclusiveAngle, targetRadius), linearEps, out minRadiusDeviation);
        }

        /// <summary>
        /// Rates each tool group bending by its production radius at the angle, taken from the
        /// measurements nearest to targetRadius.
        /// </summary>
        public ICollection<IToolGroupBending> GetBestToolGroupBendings(double inclusiveAngle, double targetRadius, double linearEps, out double minRadiusDeviation)
        {
            // The bending's deviation is the distance from the radius that TryInterpolate reports
            // to targetRadius. It is NaN when TryInterpolate fails.
            return Interpolation.Best(toolGroupBendings, bending =>
            {
                double shortening, radius, lowerAngle, greaterAngle;
                return ((ToolGroupBending)bending).TryInterpolate(inclusiveAngle, targetRadius, Precisions.PrecisionDoubleType, out shortening, out radius, out lowerAngle, out greaterAngle)
                    ? Math.Abs(radius - targetRadius) : double.NaN;
            }, linearEps, out minRadiusDeviation);
        }

        /// <summary>
        /// The default pairs for the named machine, including those tied to no machine.
        /// </summary>
        public ICollection<IToolPair> GetDefaultTools(string machineName)
        {
            // Pairs without a machine are included for every name. GetToolPair is called for each
            // pair that passes the filter.
            return defaultToolPairs.Where(pair => pair.Machine == null || pair.Machine.Name == machineName)
                .Select(pair => pair.GetToolPair(this, pair.Machine)).ToList();
        }

        internal override IEnumerable<SheetMetalEntity> Dependents()
        {
            // The removal cascade covers all three owned collections. The attribute values are not
            // included.
            return toolGroupBendings.Concat<object>(machineBendings).Concat(defaultToolPairs).Cast<SheetMetalEntity>();
        }

        /// <summary>
        /// A null name matches anything. Otherwise the group must exist and either carry the name
        /// itself or, when searchGroupsOnly is false, contain a tool with that name. For example, a
        /// tool "P1" inside group "G" matches "P1" only when searchGroupsOnly is false.
        /// </summary>
        internal static bool Matches<TGroup>(TGroup group, string name, bool searchGroupsOnly, Func<TGroup, IEnumerable<ITool>> tools)
            where TGroup : class, IHasName
        {
            return name == null
                || (group != null && (group.Name == name || (!searchGroupsOnly && tools(group).Any(tool => tool.Name == name))));
        }
    }
}
