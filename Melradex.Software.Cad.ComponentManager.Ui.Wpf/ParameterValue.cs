using System;
using System.Globalization;
using System.Linq;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    /// <summary>
    /// Value of a component parameter as a dialog edits it: a text in the unit the dialog shows.
    /// </summary>
    public class ParameterValue
    {
        #region Constructor

        /// <summary>
        /// Shows the parameter's value in the length or angle unit of <paramref name="units"/> that it converts into.
        /// </summary>
        internal ParameterValue(ComponentParameter parameter, BaseUnits units)
        {
            double factor;
            Parameter = parameter;
            Unit = new[] { units.LengthUnit, units.AngleUnit }.FirstOrDefault(sign => PhysicalUnit.ConvertFactor(parameter.Value.Unit, new PhysicalUnit(sign), out _))
                ?? parameter.Value.Unit.Sign;
            PhysicalUnit.ConvertFactor(parameter.Value.Unit, new PhysicalUnit(Unit), out factor);
            Text = (parameter.Value.GetValue() * factor).ToString("G15", CultureInfo.CurrentCulture);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The parameter.
        /// </summary>
        public ComponentParameter Parameter { get; private set; }

        /// <summary>
        /// Sign of the unit a number without unit is taken in.
        /// </summary>
        public string Unit { get; private set; }

        /// <summary>
        /// The value as entered, with or without a unit sign.
        /// </summary>
        public string Text { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the parameter's value from <see cref="Text"/>.
        /// </summary>
        /// <exception cref="FormatException">The text is empty, no value in a convertible unit, or out of the parameter's range.</exception>
        internal void Apply()
        {
            string text = (Text ?? string.Empty).Trim();
            try
            {
                if (text.Length == 0)
                {
                    throw new FormatException("A value is required.");
                }
                char last = text[text.Length - 1];
                Parameter.Value.Value = char.IsLetter(last) || last == '°' ? text : text + Unit;
            }
            catch (Exception exception) when (exception is FormatException || exception is ArgumentException)
            {
                throw new FormatException(string.Format("{0}: {1}", Parameter.Name, exception.Message), exception);
            }
        }

        #endregion
    }
}
