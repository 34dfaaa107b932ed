/*
 * Validates WPF input as a physical length. A string passes when PhysicalValue.TryParse accepts it
 * in the system length unit. A BindingExpression, which WPF passes when the rule runs after the
 * source is updated, passes when the bound DataRowView's row has no RowError. Every other value
 * fails. Failure texts come from the ILocalization service resolved through the service locator,
 * which is looked up only when a check fails.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Validations
{
    using System.Data;
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Data;

    using CommonServiceLocator;

    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

    /// <summary>
    /// Gets the result of a test for valid MELRADEX physical lengths
    /// </summary>
    public class StringPhysicalLengthValidation : ValidationRule
    {
        public StringPhysicalLengthValidation()
        {
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is string)
            {
                var valueText = value as string;
                double number;
                // The parsed number is discarded; only whether parsing succeeded decides the
                // result.
                if (!PhysicalValue.TryParse(valueText, PhysicalUnit.SystemLengthUnit, out number))
                {
                    var localization = ServiceLocator.Current.GetInstance<ILocalization>();
                    return new ValidationResult(false, localization.GetLocalizedMelradexMessage(60526, "Fehlerhafte Längeneingabe"));
                }

                return ValidationResult.ValidResult;
            }

            if (value is BindingExpression)
            {
                var bindingExpression = value as BindingExpression;

                if (bindingExpression != null)
                {
                    // Only rows from a DataRowView are checked; any other data item falls through
                    // to the final failure.
                    var rowView = bindingExpression.DataItem as DataRowView;
                    if (rowView != null)
                    {
                        if (string.IsNullOrEmpty(rowView.Row.RowError))
                        {
                            return ValidationResult.ValidResult;
                        }

                        // The row's own error text is shown as is, not the localized length
                        // message.
                        return new ValidationResult(false, rowView.Row.RowError);
                    }
                }
            }

            {
                // Reached for null, for values that are neither strings nor bindings, and for
                // bindings without a DataRowView, so these all fail with the same message as bad
                // length text.
                var localization = ServiceLocator.Current.GetInstance<ILocalization>();
                return new ValidationResult(false, localization.GetLocalizedMelradexMessage(60526, "Fehlerhafte Längeneingabe"));
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
