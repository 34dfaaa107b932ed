using System;
using System.ComponentModel.DataAnnotations;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// One measured bend. InclusiveAngle, ProductionRadius and
    /// Shortening must be zero or greater. Breaking a Range rule raises a validation error through
    /// the resource messages.
    /// </summary>
    public interface IToolGroupBendingMeasurements : ISheetMetalData, INotifyErrorAndPropertyChanged
    {
        [Range(0, Double.MaxValue, ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "InclusiveAngleErrorMessage")]
        double InclusiveAngle { get; set; }

        [Range(0, double.MaxValue, ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "ProductionRadiusErrorMessage")]
        double ProductionRadius { get; set; }

        [Range(0, double.MaxValue, ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "ShorteningErrorMessage")]
        double Shortening { get; set; }

        /// <summary>
        /// This is read-only and derived, presumably from the measured values.
        /// </summary>
        bool IsHemMeasurement { get; }

        /// <summary>
        /// This is a back-reference to the owning bending, and Copy drops it.
        /// </summary>
        IToolGroupBending ToolGroupBending { get; set; }

        /// <summary>
        /// Creates a copy without the ToolGroruBending
        /// </summary>
        /// <returns></returns>
        IToolGroupBendingMeasurements Copy();
    }
}
