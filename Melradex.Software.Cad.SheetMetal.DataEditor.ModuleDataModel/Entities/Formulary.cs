/*
 * Holds the four formula strings for a material and decides where they apply. Each TryAssign
 * method first runs Fits on every target in turn: the target must exist, a unit system must be
 * chosen and the target's sheets must allow it. Only when all fit does it call Assign, which
 * records the kind of assignment, the unit system and the material, machine or tool groups. The
 * TryEvalulate methods pass one formula to the IFormularyEvalulator found through the service
 * locator, together with only the inputs that formula uses, leaving the others null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// The four formulas for a material, in general or on a machine or a tool group pair.
    /// </summary>
    [Serializable]
    public class Formulary : SheetMetalEntity, IFormulary
    {
        private string shortening;
        private string zShortening;
        private string kFactor;
        private string productionRadius;
        private FormularyAssignment assignment;
        private UnitSystemFlags allowedUnitSystem;
        private IMachine machine;
        private IToolPistonGroup toolPistonGroup;
        private IToolDieGroup toolDieGroup;
        private IMaterial material;

        /// <summary>
        /// A new formulary has no assignment and no references until a TryAssign call succeeds; the
        /// unit system given here is replaced by the one passed to Assign.
        /// </summary>
        public Formulary(UnitSystemFlags allowedUnitSystem)
        {
            this.allowedUnitSystem = allowedUnitSystem;
        }

        public string Shortening
        {
            get { return shortening; }
            // The formula text is stored as given and is checked only when evaluated; null or
            // whitespace then yields false.
            set { Set(ref shortening, value); }
        }

        public string ZShortening
        {
            get { return zShortening; }
            set { Set(ref zShortening, value); }
        }

        public string KFactor
        {
            get { return kFactor; }
            set { Set(ref kFactor, value); }
        }

        public string ProductionRadius
        {
            get { return productionRadius; }
            set { Set(ref productionRadius, value); }
        }

        /// <summary>
        /// Changes through Assign, together with the references, so the kind and the set references
        /// move as one.
        /// </summary>
        public FormularyAssignment Assignment
        {
            get { return assignment; }
        }

        public UnitSystemFlags AllowedUnitSystem
        {
            get { return allowedUnitSystem; }
        }

        public IMachine Machine
        {
            get { return machine; }
        }

        public IToolPistonGroup ToolPistonGroup
        {
            get { return toolPistonGroup; }
        }

        public IToolDieGroup ToolDieGroup
        {
            get { return toolDieGroup; }
        }

        public IMaterial Material
        {
            get { return material; }
        }

        public bool TryAssignToMachine(IMaterial material, IMachine machine, UnitSystemFlags unitSystem, out string errorMessage)
        {
            // && stops at the first failure, so errorMessage holds the material's message if it
            // fails and otherwise the machine's. A null machine gives null sheets, but Fits tests
            // the owner first, so the null sequence is never enumerated.
            var fits = Fits(material, unitSystem, out errorMessage)
                && Fits(machine, machine == null ? null : machine.MachineBendings.Select(bending => bending.Sheet), unitSystem, out errorMessage);
            if (fits)
            {
                Assign(FormularyAssignment.Machine, material, machine, null, null, unitSystem);
            }

            return fits;
        }

        public bool TryAssignToToolGroupCombination(IMaterial material, IToolPistonGroup pistonGroup, IToolDieGroup dieGroup, UnitSystemFlags unitSystem, out string errorMessage)
        {
            // Material, piston group and die group are checked in that order, and the message of
            // the first that fails is kept.
            var fits = Fits(material, unitSystem, out errorMessage)
                && Fits(pistonGroup, pistonGroup == null ? null : pistonGroup.ToolGroupBendings.Select(bending => bending.Sheet), unitSystem, out errorMessage)
                && Fits(dieGroup, dieGroup == null ? null : dieGroup.ToolGroupBendings.Select(bending => bending.Sheet), unitSystem, out errorMessage);
            if (fits)
            {
                Assign(FormularyAssignment.ToolGroupPair, material, null, pistonGroup, dieGroup, unitSystem);
            }

            return fits;
        }

        public bool TryAssignToMaterial(IMaterial material, UnitSystemFlags unitSystem, out string errorMessage)
        {
            var fits = Fits(material, unitSystem, out errorMessage);
            if (fits)
            {
                // A material assignment passes null for the machine and both tool groups.
                Assign(FormularyAssignment.Material, material, null, null, null, unitSystem);
            }

            return fits;
        }

        public bool TryEvalulateKFactor(double radius, double inclusiveAngle, double thickness, out double kFactor)
        {
            // The K-factor uses radius, inclusive angle and thickness; offset is passed as null.
            return TryEvalulate(this.kFactor, radius, inclusiveAngle, thickness, null, out kFactor);
        }

        public bool TryEvalulateProductionRadius(double inclusiveAngle, double thickness, out double productionRadius)
        {
            // The production radius is found from angle and thickness alone, so radius is null.
            return TryEvalulate(this.productionRadius, null, inclusiveAngle, thickness, null, out productionRadius);
        }

        public bool TryEvalulateShortening(double radius, double inclusiveAngle, double thickness, out double shortening)
        {
            return TryEvalulate(this.shortening, radius, inclusiveAngle, thickness, null, out shortening);
        }

        public bool TryEvalulateZShortening(double thickness, double offset, out double zShortening)
        {
            // The Z-shortening uses only thickness and offset.
            return TryEvalulate(this.zShortening, null, null, thickness, offset, out zShortening);
        }

        /// <summary>
        /// Copies the formulas, the assignment and its references; the copy is not entered in the
        /// collections of the assigned objects.
        /// </summary>
        public IFormulary Copy()
        {
            return CopyEntity<Formulary>();
        }

        /// <summary>
        /// Sets the assignment and moves the formulary into the Formulas of the assigned objects.
        /// </summary>
        internal void Assign(FormularyAssignment assignment, IMaterial material, IMachine machine, IToolPistonGroup pistonGroup, IToolDieGroup dieGroup, UnitSystemFlags unitSystem)
        {
            // Every reference is passed on each call, null where the new kind does not use it, so
            // no reference is left unset by the call.
            Set(ref this.assignment, assignment, "Assignment");
            Set(ref allowedUnitSystem, unitSystem, "AllowedUnitSystem");
            SetParent(ref this.material, material, owner => owner.Formulas, "Material");
            SetParent(ref this.machine, machine, owner => owner.Formulas, "Machine");
            SetParent(ref toolPistonGroup, pistonGroup, owner => owner.Formulas, "ToolPistonGroup");
            SetParent(ref toolDieGroup, dieGroup, owner => owner.Formulas, "ToolDieGroup");
        }

        private static bool Fits(IMaterial material, UnitSystemFlags unitSystem, out string errorMessage)
        {
            return Fits(material, material == null ? null : material.Sheets, unitSystem, out errorMessage);
        }

        /// <summary>
        /// An object fits a unit system when it has no sheets or at least one sheet allowed in it.
        /// </summary>
        private static bool Fits(IHasName owner, IEnumerable<ISheet> sheets, UnitSystemFlags unitSystem, out string errorMessage)
        {
            // errorMessage doubles as the result: any branch that sets text makes Fits return
            // false.
            errorMessage = string.Empty;
            if (owner == null)
            {
                errorMessage = "The formulary has nothing to be assigned to.";
            }
            else if (unitSystem == UnitSystemFlags.None)
            {
                errorMessage = "The formulary needs a unit system.";
            }
            else
            {
                // Null sheets are dropped; with none left the owner fits any unit system. Example:
                // a sheet with flags 0b01 and unitSystem 0b10 gives 0 and does not count, while
                // one sheet with 0b11 is enough.
                var used = sheets.Where(sheet => sheet != null).ToList();
                if (used.Count > 0 && !used.Any(sheet => (sheet.AllowedUnitSystem & unitSystem) != 0))
                {
                    // The unit system is printed through the enum's ToString.
                    errorMessage = string.Format("'{0}' has no data for the unit system {1}.", owner.Name, unitSystem);
                }
            }

            return errorMessage.Length == 0;
        }

        /// <summary>
        /// Evaluates through the registered IFormularyEvalulator.
        /// </summary>
        private static bool TryEvalulate(string formula, double? radius, double? inclusiveAngle, double? thickness, double? offset, out double result)
        {
            // result stays NaN when the formula is empty; such a formula never reaches the service
            // locator, so unset formulas need no registered evaluator.
            result = double.NaN;
            return !string.IsNullOrWhiteSpace(formula)
                && ServiceLocator.Current.GetInstance<IFormularyEvalulator>().TryEvalulate(formula, radius, inclusiveAngle, thickness, offset, out result);
        }
    }
}
