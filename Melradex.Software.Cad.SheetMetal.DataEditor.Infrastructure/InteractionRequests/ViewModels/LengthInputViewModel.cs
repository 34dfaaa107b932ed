namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
    using System;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

    /// <summary>
    /// Viewmodel for the length input dialog.
    /// </summary>
    public class LengthInputViewModel : StringInputViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LengthInputViewModel"/> class.
        /// </summary>
        public LengthInputViewModel()
        {
        }

        /// <summary>
        /// Gets the normalized value of the display value.
        /// </summary>
        public double SystemValue
        {
            get
            {
                // If the text does not parse, the discarded result is whatever TryParse left in
                // the out value, so callers should check validity first.
                double value;
                PhysicalValue.TryParse(this.DisplayValue, PhysicalUnit.SystemLengthUnit, out value);
                return value;
            }
        }

        /// <summary>
        /// Gets or sets the allowed value range of length input.
        /// </summary>
        public LengthRange Range { get; set; }

        /// <summary>
        /// Returns the textual representation of this view model.
        /// </summary>
        /// <returns>The textual representation.</returns>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Checks if the display value is a valid value.
        /// </summary>
        /// <returns>True if valid, otherwise false.</returns>
        protected override bool TryParse()
        {
            double d;
            var valid = PhysicalValue.TryParse(this.DisplayValue, PhysicalUnit.SystemLengthUnit, out d);
            if (valid)
            {
                valid = valid && this.CheckValueIsInRange(d);
            }

            return valid;
        }

        /// <summary>
        /// Checks if the display value is in the correct value range.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns>True if in range, otherwise false.</returns>
        protected bool CheckValueIsInRange(double value)
        {
            // The zero bound is parsed in the system unit rather than assumed to be 0.0, so the
            // comparison uses the same scale as the parsed input.
            const string Value0Mm = "0 mm";
            if (!PhysicalValue.TryParse(Value0Mm, PhysicalUnit.SystemLengthUnit, out double value0Mm))
            {
                // Falls back to a plain zero when the reference string cannot be parsed.
                value0Mm = 0.0;
            }

            // Rejects values that are not real numbers before any range flag is looked at.
            var valid = CheckHelper.CheckValueIsRealNumber(value, out string message);
            if (!valid)
            {
                return false;
            }

            // A range of zero or below means no flags are set, so any real number is accepted.
            if ((long)this.Range <= 0L)
            {
                // no range check
                return true;
            }

            // The flags are checked one by one and each can only clear the result, so setting both
            // flags applies the stricter rule.
            if ((this.Range & LengthRange.GreaterThan0mm) == LengthRange.GreaterThan0mm)
            {
                valid = valid && value > value0Mm;
            }

            if ((this.Range & LengthRange.GreaterThanOrEqualTo0mm) == LengthRange.GreaterThanOrEqualTo0mm)
            {
                // Written as not-less-than, so for example 0 mm passes here while it fails the
                // greater-than-zero check above.
                valid = valid && !(value < value0Mm);
            }

            return valid;
        }
    }
}
