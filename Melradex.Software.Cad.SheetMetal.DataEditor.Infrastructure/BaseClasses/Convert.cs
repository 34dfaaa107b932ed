using System;
using IEnumerable = System.Collections.IEnumerable;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
    using CommonServiceLocator;

    /// <summary>
    /// Converts  strings into to enumeration types and vice versa.
    /// The translated strings are used as constant values in files
    /// which are locked or where the language can change.
    /// </summary>
    public static class Convert
    {
        #region Initialize text

        /// <summary>
        /// String representation of a bend angle measuring method.
        /// </summary>
        private static readonly string defaultBendAngleMeasuringMethod;

        /// <summary>
        /// String representation of a bend angle measuring method.
        /// </summary>
        private static readonly string bendAngleBendAngleMeasuringMethod;

        /// <summary>
        /// String representation of an inclusive angle measuring method.
        /// </summary>
        private static readonly string inclusiveAngleBendAngleMeasuringMethod;

        /// <summary>
        /// String representation of a type of bender.
        /// </summary>
        private static readonly string undefinedMachineBendType;

        /// <summary>
        /// String representation of a type of bender.
        /// </summary>
        private static readonly string toolPairMachineBendType;

        /// <summary>
        /// String representation of a type of bender.
        /// </summary>
        private static readonly string noToolPairMachineBendType;

        /// <summary>
        /// Initializes static members of the <see cref="Convert"/> class.
        /// </summary> 
        static Convert()
        {
            var localization = ServiceLocator.Current.GetInstance<ILocalization>();
            defaultBendAngleMeasuringMethod =
                 localization.GetLocalizedMelradexMessage(60786, "Standard");
            bendAngleBendAngleMeasuringMethod =
                localization.GetLocalizedMelradexMessage(60787, "Biegewinkel");
            inclusiveAngleBendAngleMeasuringMethod =
                localization.GetLocalizedMelradexMessage(60788, "Öffnungswinkel");
            undefinedMachineBendType =
                localization.GetLocalizedMelradexMessage(60789, "Undefiniert");
            toolPairMachineBendType =
                localization.GetLocalizedMelradexMessage(60790, "Abkantmaschine");
            noToolPairMachineBendType =
                localization.GetLocalizedMelradexMessage(60791, "Einfache Biegemaschine");
        }

        #endregion

        /// <summary>
        /// Converts an used name of a bend angle measuring method
        /// into an enumeration type.
        /// </summary>
        /// <param name="name">The name of a bend angle measuring method.</param>
        /// <returns>
        /// The corresponding bend angle measuring method.
        /// </returns>
        public static BendAngleMeasuringMethod ConvertToBendAngleMeasuringMethod(string name)
        {
            if (name.Equals(bendAngleBendAngleMeasuringMethod, StringComparison.Ordinal))
            {
                return BendAngleMeasuringMethod.BendAngle;
            }
            else if (name.Equals(inclusiveAngleBendAngleMeasuringMethod, StringComparison.Ordinal))
            {
                return BendAngleMeasuringMethod.InclusiveAngle;
            }
            else
            {
                return BendAngleMeasuringMethod.Default;
            }
        }

        /// <summary>
        /// Converts a bend angle measuring method
        /// into a string.
        /// </summary>
        /// <param name="measuringMethod">The bend angle measuring method.</param>
        /// <returns>
        /// The corresponding bend angle measuring method as string.
        /// </returns>
        public static string ConvertToString(BendAngleMeasuringMethod measuringMethod)
        {
            switch (measuringMethod)
            {
                case BendAngleMeasuringMethod.BendAngle:
                    return bendAngleBendAngleMeasuringMethod;
                case BendAngleMeasuringMethod.InclusiveAngle:
                    return inclusiveAngleBendAngleMeasuringMethod;
                case BendAngleMeasuringMethod.Default:
                default:
                    return defaultBendAngleMeasuringMethod;
            }
        }

        /// <summary>
        /// Converts an used name of a machine bend type
        /// into an enumeration.
        /// </summary>
        /// <param name="name">The name of a machine bend type.</param>
        /// <returns>
        /// The corresponding machine bend type.
        /// </returns>
        public static Constants.MachineBendType ConvertToMachineBendType(string name)
        {
            if (name.Equals(toolPairMachineBendType, StringComparison.Ordinal))
            {
                return Constants.MachineBendType.ToolPairBendMachine;
            }
            else if (name.Equals(noToolPairMachineBendType, StringComparison.Ordinal))
            {
                return Constants.MachineBendType.NoToolPairBendMachine;
            }
            else
            {
                return Constants.MachineBendType.Undefined;
            }
        }

        /// <summary>
        /// Converts a machine bend type
        /// into a string.
        /// </summary>
        /// <param name="bendType">The machine bend type.</param>
        /// <returns>
        /// The corresponding machine bend type as string.
        /// </returns>
        public static string ConvertToString(Constants.MachineBendType bendType)
        {
            switch (bendType)
            {
                case Constants.MachineBendType.ToolPairBendMachine:
                    return toolPairMachineBendType;
                case Constants.MachineBendType.NoToolPairBendMachine:
                    return noToolPairMachineBendType;
                case Constants.MachineBendType.Undefined:
                default:
                    return undefinedMachineBendType;
            }
        }

        /// <summary>
        /// Converts the value of a specified <see cref="String"/>
        /// with respect to an <see cref="IFormatProvider"/> to its equivalent
        /// <see cref="Double"/> number.
        /// </summary>
        /// <param name="value">The string containing the value to convert.</param>
        /// <param name="provider">
        /// A <see cref="IFormatProvider"/> that supplies culture-specific
        /// formatting information.
        /// </param>
        /// <returns>The equivalent of value.</returns>
        public static double ToDouble(string value, IFormatProvider provider)
        {
            return System.Convert.ToDouble(value, provider);
        }
    }
}
