using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Number with a unit and optional bounds, read and written as text such as "0.0254m" or "30°".
    /// </summary>
    public class PhysicalValue
    {
        #region Private Attributes

        private static readonly Regex TextPattern = new Regex(@"^\s*([-+]?[\d.,]+(?:[eE][-+]?\d+)?)\s*(.*?)\s*$");

        private double _value;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a value in the given unit; a bound of NaN means no bound.
        /// </summary>
        public PhysicalValue(double value, PhysicalUnit unit, double minimum, double maximum)
        {
            _value = value;
            Unit = unit;
            Minimum = minimum;
            Maximum = maximum;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Unit the value is kept in.
        /// </summary>
        public PhysicalUnit Unit { get; private set; }

        /// <summary>
        /// Smallest allowed value in <see cref="Unit"/>; NaN for none.
        /// </summary>
        public double Minimum { get; private set; }

        /// <summary>
        /// Largest allowed value in <see cref="Unit"/>; NaN for none.
        /// </summary>
        public double Maximum { get; private set; }

        /// <summary>
        /// The value as text with its unit sign, in the current culture. Setting it accepts a number
        /// followed by the sign of any unit that converts into <see cref="Unit"/>; a number alone is
        /// taken in <see cref="Unit"/>.
        /// </summary>
        /// <exception cref="FormatException">The text is no number, or its unit does not convert.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value lies outside the bounds.</exception>
        public string Value
        {
            get { return _value.ToString(CultureInfo.CurrentCulture) + Unit.Sign; }
            set
            {
                Match match = TextPattern.Match(value ?? string.Empty);
                double number;
                if (!match.Success || !double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    throw new FormatException(string.Format("'{0}' is not a value.", value));
                }

                double factor = 1.0;
                string sign = match.Groups[2].Value;
                if (sign.Length > 0 && !PhysicalUnit.ConvertFactor(new PhysicalUnit(sign), Unit, out factor))
                {
                    throw new FormatException(string.Format("'{0}' cannot be converted to '{1}'.", value, Unit.Sign));
                }

                number *= factor;
                if (number < Minimum || number > Maximum)
                {
                    throw new ArgumentOutOfRangeException("value", value, double.IsNaN(Maximum) ? string.Format("The value must be at least {0}.", Minimum)
                        : double.IsNaN(Minimum) ? string.Format("The value must be at most {0}.", Maximum)
                        : string.Format("The value must lie between {0} and {1}.", Minimum, Maximum));
                }
                _value = number;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the number in <see cref="Unit"/>.
        /// </summary>
        public double GetValue()
        {
            return _value;
        }

        #endregion
    }
}
