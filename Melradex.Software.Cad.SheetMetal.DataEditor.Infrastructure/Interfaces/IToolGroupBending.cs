using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// Constraint: Either (ToolPiston and ToolDie) must be null or ToolGroupBending must be null
    /// </summary>
    public interface IToolGroupBending : ISheetMetalData, INotifyErrorAndPropertyChanged
    {
        /// <summary>
        /// A bending record ties one sheet to a die group and a piston group. Its nested
        /// ToolGroupBendings hold special variants, and each variant points back to its data record
        /// through ToolGroupBendingData.
        /// </summary>
        ISheet Sheet { get; set; }

        /// <summary>
        /// Both groups together select which die and punch combination the measurements apply to.
        /// </summary>
        IToolDieGroup ToolDieGroup { get; set; }
        IToolPistonGroup ToolPistonGroup { get; set; }

        /// <summary>
        /// The corresponding DataObject that holds the original Data for a ToolGroupBendingSpezial
        /// </summary>
        IToolGroupBending ToolGroupBendingData { get; set; }

        /// <summary>
        /// Collection of ToolGroupBendingSpezials
        /// </summary>
        ObservableCollection<IToolGroupBending> ToolGroupBendings { get; }

        /// <summary>
        /// Collection of ToolGroupBendingMeasurements
        /// </summary>
        ObservableCollection<IToolGroupBendingMeasurements> ToolGroupBendingMeasurements { get; }

        /// <summary>
        /// Check this before the Try* calculations, since those need measured bends to work from.
        /// </summary>
        bool HasMeasurements { get; }

        /// <summary>
        /// Creates a copy without the lists
        /// </summary>
        /// <returns></returns>
        IToolGroupBending Copy();

        /// <summary>
        /// Shortening and production radius are worked out from measured bends, presumably by using
        /// the measured angles around inclusiveAngle. usedLowerAngle and usedGreaterAngle report
        /// the bounding angles that were used. Hem bends use minRadiusForHem and
        /// preBendAngleForHem, and usedDinFormulary is set when the result comes from the DIN
        /// formulary rather than from the measurements. The out values are valid only when the call
        /// returns true.
        /// </summary>
        bool TryGetShorteningAndProductionRadius(double inclusiveAngle, double targetRadius, double minRadiusForHem, double preBendAngleForHem, double? angularEps, out double shortening, out double productionRadius, out double usedLowerAngle, out double usedGreaterAngle, out bool usedDinFormulary);

        /// <summary>
        /// angularEps sets the angle tolerance, and null leaves it to the implementation.
        /// shortening is valid only on true.
        /// </summary>
        bool TryGetShortening(double inclusiveAngle, double targetRadius, double? angularEps, out double shortening);
        bool TryGetProductionRadius(double inclusiveAngle, double? angularEps, out double productionRadius);
        bool TryGetBestProductionRadiusForHem(double targetRadius, out double productionRadius);
        IList<double> GetInclusiveAnglesList();
        IList<double> GetRadiiList();
    }
}
