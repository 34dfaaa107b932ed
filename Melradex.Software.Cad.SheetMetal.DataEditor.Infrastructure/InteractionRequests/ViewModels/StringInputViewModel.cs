/*
 * These view models back popup text-input dialogs in the interaction-request pattern. Setting
 * DisplayValue raises change notifications for itself and for Error, then re-evaluates whether OK
 * is allowed. The indexer, and through it Error, yields a localized message when the text is empty
 * or TryParse fails. CanOkAction enables OK only when that message is empty. AngleInputViewModel
 * overrides TryParse to read the text as an angle in the system angle unit and to check it against
 * the Range flags.
 */
using System;
using System.Windows.Input;

using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;

using CommonServiceLocator;

using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;


namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
	/// <summary>
	/// ViewModel für eine Texteingabe im InteractionRequest - Pattern
	/// </summary>
	public class StringInputViewModel: PopupWindowViewModelBase
	{
        /// <summary>
        /// Starts empty rather than null because the setter calls Equals on it; a fresh dialog is
        /// therefore invalid until text is entered.
        /// </summary>
        string displayValue = string.Empty;

        #region Ctor

		public StringInputViewModel()
		{
		}

        #endregion

        #region Properties

        public string Message { get; set; }
        public string Label { get; set; }
        public string DisplayValue
        {
            get { return displayValue; }
            set 
			{
				if(!displayValue.Equals(value))
				{
					displayValue = value;
					OnPropertyChanged(() => DisplayValue);
					// Error depends on DisplayValue, so it is re-raised and OK availability
					// refreshed whenever the text changes.
					OnPropertyChanged(() => Error);
					RaiseCanOKActionChanged();
				}
			}
        }

        public ICommand OkCommand { get { return okCommand; } }
        public ICommand CancelCommand { get { return cancelCommand; } }

		public override string Error
		{
			get
			{
				return this["DisplayValue"];
			}
		}

		/// <summary>
		/// columnName is ignored: every property name returns the validation result for
		/// DisplayValue.
		/// </summary>
		public override string this[string columnName]
		{
			get
			{
				// Short-circuits, so TryParse runs only on non-empty text.
				if (string.IsNullOrEmpty(DisplayValue) || TryParse() == false)
				{
					return ServiceLocator.Current.GetInstance<ILocalization>().GetLocalizedMelradexMessage(60792, "Fehlerhafte Eingabe");
				}
				else
				{
					return string.Empty;
				}
			}
		}

        #endregion


		#region Methode

		public override string ToString()
		{
			return base.ToString();
		}

		/// <summary>
		/// Eingabe ist OK
		/// </summary>
		/// <returns>Ist der Wert zulässig</returns>
		protected override bool CanOkAction()
		{
			return string.IsNullOrEmpty(this.Error) && (string.IsNullOrEmpty(this.DisplayValue) == false);
		}

		/// <summary>
		/// Liest der Wert aus
		/// </summary>
		/// <returns>Ist der Wert gültig</returns>
		protected virtual bool TryParse()
		{
			// The base class accepts any non-empty text; subclasses override this to add parsing.
			return true;
		}
		#endregion

    }

	public class AngleInputViewModel: StringInputViewModel
	{
		#region Ctor

		public AngleInputViewModel()
		{
		}

		#endregion


		#region Properties

		/// <summary>
		/// Wert in System-Einheit
		/// </summary>
		public double SystemValue
		{
			get 
			{
				double value;
				// The success flag is ignored, so for unparseable text this returns whatever the
				// out argument was set to.
				PhysicalValue.TryParse(this.DisplayValue, PhysicalUnit.SystemAngleUnit, out value);
				return value; 
			}
		}

		/// <summary>
		/// Flags combine into bounds; a value of zero or below disables the range check.
		/// </summary>
		public AngleRange Range { get; set; }

		#endregion

		#region Methode

		public override string ToString()
		{
			return base.ToString();
		}

		/// <summary>
		/// Liest der Wert aus
		/// </summary>
		/// <returns>Ist der Wert gültig</returns>
		protected override bool TryParse()
		{
			double value;
			Boolean result = PhysicalValue.TryParse(this.DisplayValue, PhysicalUnit.SystemAngleUnit, out value);
			if (result)
			{
				// The range check runs only after a successful parse.
				result = result && this.CheckValueIsInRange(value);
			}

			return result;
		}

		protected bool CheckValueIsInRange(double value)
		{
			string c_sMorethan0Degree = "0°";
			string c_sLessthan180Degree = "180°";
			string msg;
			double dMindDegreeValue, dMaxDegreeValue;

			// The bounds are parsed from "0°" and "180°" so they share the unit of value; if
			// either parse fails, both fall back to 0 and 180.
			if ((false == PhysicalValue.TryParse(c_sMorethan0Degree, PhysicalUnit.SystemAngleUnit, out dMindDegreeValue)) ||
				(false == PhysicalValue.TryParse(c_sLessthan180Degree, PhysicalUnit.SystemAngleUnit, out dMaxDegreeValue)))
			{
				dMindDegreeValue = 0;
				dMaxDegreeValue = 180;
			}

			// Values the helper rejects as non-real fail at once; a Range of zero or below accepts
			// any real value.
			Boolean bResult = CheckHelper.CheckValueIsRealNumber(value, out msg);
			if (true == bResult)
			{
				if ((long)Range <= 0)
				{
					return true;
				}
			}
			else
			{
				return false;
			}

			// Each set flag narrows the result. For example, with GreaterThan0Degree and
			// LessThan180Degree in a degree unit, 90 passes, while 180 fails the upper check.
			if ((Range & AngleRange.GreaterThan0Degree) == AngleRange.GreaterThan0Degree)
			{
				bResult = bResult && (value > dMindDegreeValue);
			}

			if ((Range & AngleRange.GreaterThanOrEqualTo0Degree) == AngleRange.GreaterThanOrEqualTo0Degree)
			{
				bResult = bResult && (value >= dMindDegreeValue);
			}

			if ((Range & AngleRange.LessThan180Degree) == AngleRange.LessThan180Degree)
			{
				bResult = bResult && (value < dMaxDegreeValue);
			}

			if ((Range & AngleRange.LessThanOrEqualTo180Degree) == AngleRange.LessThanOrEqualTo180Degree)
			{
				bResult = bResult && (value <= dMaxDegreeValue);
			}

			return bResult;
		}
		#endregion
	}
}
