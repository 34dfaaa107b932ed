/*
 * Bending tables for one sheet on one machine, holding shortening, Z-shortening and
 * production-radius rows. The Has flags say which of the three tables are present. The TryGet
 * methods look values up by inclusive angle and radius, by angle alone or by offset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
  public interface IMachineBending : ISheetMetalData
  {
    ISheet Sheet { get; set; }
    IMachine Machine { get; set; }
    IMachineBending MachineBendingData { get; set; }
    ObservableCollection<IMachineBending> MachineBendings { get; }
    ObservableCollection<IMachineBendingShortening> MachineBendingShortenings { get; }
    ObservableCollection<IMachineBendingZShortening> MachineBendingZShortenings { get; }
    ObservableCollection<IMachineBendingProductionRadius> MachineBendingProductionRadii { get; }
    bool HasShorteningTable { get; }
    bool HasZShorteningTable { get; }
    bool HasProductionRadiusTable { get; }
    IMachineBending Copy();
    /// <summary>
    /// Besides the shortening, reports the radius, the lower and greater angles and the shortenings
    /// it used, and usedNeutralAxis; the nullable eps values are tolerances for comparing lengths
    /// and angles.
    /// </summary>
    bool TryGetShortening(double inclusiveAngle, double radius, double? linearEps, double? angularEps, out double shortening, out double usedRadius, out double usedLowerAngle, out double usedGreaterAngle, out double usedLowerShortening, out double usedGreaterShortening, out bool usedNeutralAxis);
    bool TryGetProductionRadius(double inclusiveAngle, double? angularEps, out double productionRadius);
    bool TryGetZShortening(double offset, out double zShortening);

    /// <summary>
    /// GetInclusiveAnglesList and GetRadiiList return the angle and radius values of this bending
    /// as lists.
    /// </summary>
    IList<double> GetInclusiveAnglesList();
    IList<double> GetRadiiList();
  }
}
