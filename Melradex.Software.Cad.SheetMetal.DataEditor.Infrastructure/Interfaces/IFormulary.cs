/*
 * Bending formulas held as strings for shortening, Z-shortening, K-factor and production radius.
 * Assignment tells whether a formulary is general or bound to a machine, a piston and die group
 * pair, or a material. The TryAssign methods set that binding for a unit system and return an
 * error message on failure. The TryEvalulate methods compute a value from the bend inputs each
 * needs, such as offset and thickness for Z-shortening, and return false when they produce no
 * result.
 */
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IFormulary : ISheetMetalData
    {
        string Shortening { get; set; }
        string ZShortening { get; set; }
        string KFactor { get; set; }
        string ProductionRadius { get; set; } 
        FormularyAssignment Assignment { get; }
        UnitSystemFlags AllowedUnitSystem { get; }
        IMachine Machine { get; }
        IToolPistonGroup ToolPistonGroup { get; }
        IToolDieGroup ToolDieGroup { get; }
        IMaterial Material { get; }
        bool TryAssignToMachine(IMaterial material, IMachine machine, UnitSystemFlags unitSystem, out string errorMessage);
        bool TryAssignToToolGroupCombination(IMaterial material, IToolPistonGroup pistonGroup, IToolDieGroup dieGroup, UnitSystemFlags unitSystem, out string errorMessage);
        bool TryAssignToMaterial(IMaterial material, UnitSystemFlags unitSystem, out string errorMessage);
        bool TryEvalulateKFactor(double radius, double inclusiveAngle, double thickness, out double kFactor);
        bool TryEvalulateProductionRadius(double inclusiveAngle, double thickness, out double productionRadius);
        bool TryEvalulateShortening(double radius, double inclusiveAngle, double thickness, out double shortening);
        bool TryEvalulateZShortening(double thickness, double offset, out double zShortening);
        IFormulary Copy();
    }
}
