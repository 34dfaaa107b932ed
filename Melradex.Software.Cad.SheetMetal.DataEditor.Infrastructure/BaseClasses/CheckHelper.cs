using System;
using System.IO;
using System.Linq;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

    /// <summary>
    /// Contains functions that help to check values.
    /// </summary>
    public static class CheckHelper
    {
        /// <summary>
        /// Checks if a value is null or greater than 0.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if value is null or greater than 0, otherwise false.</returns>
        public static bool CheckValueIsNullOrPositive(double value, out string errorMessage)
        {
            bool result = false;
            if (CheckValueIsRealNumber(value, out errorMessage))
            {
                if (value < 0)
                {
                    errorMessage = GetLocalization().GetLocalizedMelradexMessage(60477, "Shortening has to be greater or equal than 0.");
                }
                else
                {
                    result = true;
                    errorMessage = string.Empty;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if a value is null or greater than or equal to 0.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if value is null or greater or equal than 0, otherwise false.</returns>
        public static bool CheckValueIsNullOrPositive(int? value, out string errorMessage)
        {
            bool result = false;

            // Shortening won't be taken over if, the value has not a valid number.
            if (value.HasValue)
            {
                if (value < 0)
                {
                    errorMessage = GetLocalization().GetLocalizedMelradexMessage(60477, "Shortening has to be greater or equal than 0.");
                }
                else
                {
                    result = true;
                    errorMessage = string.Empty;
                }
            }
            else
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60478, "Die Verkürzung besitzt keinen gültigen Wert.");
            }

            return result;
        }

        /// <summary>
        /// Checks if a value is greater than 0.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if value is greater than 0, otherwise false.</returns>
        public static bool CheckValueIsPositive(double value, out string errorMessage)
        {
            bool result = false;
            if (CheckValueIsRealNumber(value, out errorMessage))
            {
                if (value > 0)
                {
                    errorMessage = string.Empty;
                    result = true;
                }
                else
                {
                    errorMessage = GetLocalization().GetLocalizedMelradexMessage(60479, "Value has to be greater than 0.");
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if a value passes the check for a real float value without infinity 
        /// and error codes.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the value is a real number which is valid in .NET, otherwise false.</returns>
        public static bool CheckValueIsRealNumber(double value, out string errorMessage)
        {
            bool result = false;
            if (!Double.IsNaN(value) && value >= Double.MinValue && value <= Double.MaxValue)
            {
                errorMessage = string.Empty;
                result = true;
            }
            else
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60480, "Der Wert ist keine reelle Zahl. ");
            }

            return result;
        }

        /// <summary>
        /// Compares two double values manually
        /// </summary>
        /// <param name="value1">The value for comparison.</param>
        /// <param name="value2">The value for comparison.</param>
        /// <param name="precision">The max difference of the double values which is tolerated</param>
        /// <returns>True if both values are equal, otherwise false.</returns>
        /// <remarks>See http://msdn.microsoft.com/de-de/library/ya2zha7k.aspx</remarks>
        public static bool AreValuesEqual(double value1, double value2, double precision)
        {
            bool valuesAreEqual = false;

            // Assume that both values are real numbers 
            string errorMessage = string.Empty;
            bool value1IsRealNumber = CheckValueIsRealNumber(value1, out errorMessage);
            bool value2IsRealNumber = CheckValueIsRealNumber(value2, out errorMessage);

            // Check for NaN or Infinity
            if (value1IsRealNumber)
            {
                if (value2IsRealNumber && (Math.Abs(value1 - value2) <= precision))
                {
                    valuesAreEqual = true;
                }
            }

            if (!value1IsRealNumber && !value2IsRealNumber)
            {
                if (Double.IsNaN(value1) && Double.IsNaN(value2))
                {
                    valuesAreEqual = true;
                }
                if (Double.IsPositiveInfinity(value1) && Double.IsPositiveInfinity(value2))
                {
                    valuesAreEqual = true;
                }
                if (Double.IsNegativeInfinity(value1) && Double.IsNegativeInfinity(value2))
                {
                    valuesAreEqual = true;
                }
            }

            return valuesAreEqual;
        }

        /// <summary>
        /// Check if the attribute value is valid.
        /// </summary>
        /// <param name="value">The value to check.
        /// Can be null because it is on default when no explicit value was specified.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if value is valid, otherwise false.</returns>
        public static bool CheckAttributeValueType(object value, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (value != null)
            {
                Type valueType = value.GetType();

                if (!valueType.IsEnum && valueType != typeof(string) && valueType != typeof(bool?) && valueType != typeof(bool))
                {
                    errorMessage = GetLocalization().GetLocalizedMelradexMessage(60481, "The type of the attribute value is unknown.");
                }
            }
            else
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60482, "The attribute value is null.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if a string is empty.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the value is not empty, otherwise false.</returns>
        public static bool CheckNoEmptyString(string value, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (string.IsNullOrEmpty(value))
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60483, "Der Text fehlt.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if a string contains only whitespaces.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the string is not empty and does not contain only whitespaces,
        /// otherwise false.</returns>
        public static bool CheckNoWhitespacesOnly(string value, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (!string.IsNullOrEmpty(value) && string.IsNullOrWhiteSpace(value))
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60484, "Der Text enthält nur Leerzeichen.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if a string contains whitespaces as leading or trailing characters.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the string does not contain whitespaces as leading or trailing
        /// characters, otherwise false.</returns>
        public static bool CheckNoLeadingOrTrailingWhitespaces(string value, out string errorMessage)
        {
            errorMessage = string.Empty;
            string trimmedValue = value.Trim();
            if (!string.Equals(trimmedValue, value, StringComparison.Ordinal))
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60485, "Der Text enthält am Anfang oder Ende Leerzeichen.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if a string contains no whitespaces.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the string contains no whitespaces, otherwise false.</returns>
        public static bool CheckNoWhitespaces(string value, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Check if there are new lines or other separators in the string
            Func<char, bool> whitespaceFunction = ((character) => { return char.IsWhiteSpace(character); });
            if (value.Count(whitespaceFunction) > 0)
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60486, "Der Wert enthält Leerzeichen.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if a string contains no control characters.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the string contains no control characters, otherwise false.</returns>
        public static bool CheckNoControlCharcters(string value, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Check if there are control characters in the string
            Func<char, bool> controlFunction = ((character) =>
            {
                return char.IsControl(character) || (char.IsSeparator(character) &&
                   !char.IsWhiteSpace(character));
            });

            if (value.Count(controlFunction) > 0)
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60487, "Der Text enthält Steuerzeichen.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if a string contains a valid file name.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the string contains a valid file name, otherwise false.</returns>
        public static bool CheckValidFileName(string value, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Check if there are invalid characters in the string
            if (value.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60488, "Der Text ist kein zulässiger Dateiname.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if a string contains a valid path to a file.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the string contains a valid path to a file, otherwise false.</returns>
        public static bool CheckValidPathName(string value, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Check if there are invalid characters in the string
            if (value.IndexOfAny(Path.GetInvalidPathChars()) > -1)
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60489, "Der Text ist kein zulässiger Pfad.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Checks if the value is a valid full file name.
        /// </summary>
        /// <param name="value">The value to check if it is valid.</param>
        /// <param name="errorMessage">An input output parameter
        /// which is filled with an error if there is any.</param>
        /// <returns>True if the value is a valid file name, otherwise false. .</returns>
        public static bool CheckValidFullFileName(string value, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                string fileName = Path.GetFileName(value);
                string directoryName = Path.GetDirectoryName(value);

                if (string.Equals(value, Path.Combine(directoryName, fileName), StringComparison.CurrentCulture))
                {
                    if (CheckValidFileName(fileName, out errorMessage))
                    {
                        CheckValidPathName(directoryName, out errorMessage);
                    }
                }
                else
                {
                    errorMessage = GetLocalization().GetLocalizedMelradexMessage(60490,
                        "Der Text ist kein zulässiger Dateipfad.");
                }
            }
            catch (ArgumentException)
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60490,
                    "Der Text ist kein zulässiger Dateipfad.");
            }
            catch (PathTooLongException)
            {
                errorMessage = GetLocalization().GetLocalizedMelradexMessage(60491,
                    "Der Text ist für einen Dateipfad zu lang.");
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        private static ILocalization GetLocalization()
        {
            if (DesignMode.IsInDesignMode)
            {
                return DesignMode.Localization;
            }
            else
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<ILocalization>();
            }

        }
    }
}
