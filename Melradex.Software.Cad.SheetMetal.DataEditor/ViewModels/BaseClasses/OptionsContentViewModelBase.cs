/*
 * Base class for the content shown in an options category, keeping per-property validation
 * messages for WPF binding through IDataErrorInfo. A subclass first registers property names with
 * AddPropertyForErrorData, then reports problems with SetError; only registered names accept
 * messages. Each change to a message raises Error and recomputes HasError. Subclasses implement
 * OnOkAction to validate and apply their settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Practices.Prism.Mvvm;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using System.Linq.Expressions;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels.BaseClasses
{
	/// <summary>
	/// Dieser Basisklasse kann als Inhalt einer <see cref="OptionsCategoryViewModel"/> verwendet werden.
	/// </summary>
	public abstract class OptionsContentViewModelBase : BindableBase, IDataErrorInfo
	{
		private ILocalization localization;
		private bool hasError;

        /// <summary>
        ///  Is called by <see cref="BaseClasses.OptionsViewModelBase.OnOkAction"/>.
        /// </summary>
        /// <remarks>
        /// This method validates the data before it using the standard <see cref="S:IDataErrorInfo.Error"/> and <see cref="P:IDataErrorInfo.Item"/>
        /// members.
       /// </remarks>
        /// <returns>Returns <c>true</c>, when valid data, otherwise <c>false</c></returns>
        public abstract bool OnOkAction();

		private string title = string.Empty;
		/// <summary>
		/// Maps each registered property name to its current message; an empty string means that
		/// property has no error.
		/// </summary>
		private readonly Dictionary<string, string> propertiesErrorData = new Dictionary<string, string>();

		public string Title
		{
			get { return title; }
			protected set { title = value; }
		}

		#region interface 'IDataErrorInfo'

		public virtual bool HasError
		{
			get { return hasError; }
			protected set
			{
				if (hasError != value)
				{
					hasError = value;
					OnPropertyChanged(() => HasError);
				}
			}
		}

		public virtual string Error
		{
			get
			{
				var error = string.Empty;
				// Non-empty messages are joined with newlines, so "a", "" and "b" give "a",
				// NewLine, "b"; if every message is empty the result is an empty string.
				foreach (string propertyError in propertiesErrorData.Values)
				{
					if (!string.IsNullOrEmpty(propertyError))
					{
						if (!string.IsNullOrEmpty(error))
						{
							error += Environment.NewLine;
						}

						error += propertyError;
					}
				}

				return error;
			}
		}
		
        public virtual string this[string propertyName]
		{
			get
			{
                var error = string.Empty;
				// TryGetValue overwrites error with null for an unregistered name, so unregistered
				// properties yield null while registered ones without an error yield an empty
				// string.
				propertiesErrorData.TryGetValue(propertyName, out error);

			    return error;
			}
		}

        #endregion interface 'IDataErrorInfo'

        protected ILocalization Localization
        {
            get
            {
                // Resolved once and then cached: at runtime from the service locator, in the
                // designer from DesignMode.
                if (localization == null)
                {
                    if (DesignMode.IsInDesignMode == false)
                    {
                        localization = ServiceLocator.Current.GetInstance<ILocalization>();
                    }
                    else
                    {
                        localization = DesignMode.Localization;
                    }
                }

                return localization;
            }
        }

		protected void AddPropertyForErrorData(string propertyName)
		{
			// Registering a name twice keeps its existing message.
			if (propertiesErrorData.ContainsKey(propertyName) == false)
			{
				propertiesErrorData.Add(propertyName, string.Empty);
			}
		}
		
		protected void AddPropertyForErrorData<T>(Expression<Func<T>> propertyExpression) 
		{
			AddPropertyForErrorData(PropertySupport.ExtractPropertyName(propertyExpression));
		}

		protected void SetError(string propertyName, string errorMessage)
		{
			// Nothing happens for an unregistered name or an unchanged message, so no change
			// notifications fire in those cases.
			if (propertiesErrorData.ContainsKey(propertyName) && propertiesErrorData[propertyName].Equals(errorMessage, StringComparison.Ordinal) == false)
			{
				propertiesErrorData[propertyName] = errorMessage;
				OnPropertyChanged(() => Error);
                // HasError follows Error, so it is true while any registered property has a
                // non-empty message.
                HasError = string.IsNullOrEmpty(Error) == false;
			}
		}

		protected void SetError<T>(Expression<Func<T>> propertyExpression, string errorMessage)
		{
			SetError(PropertySupport.ExtractPropertyName(propertyExpression), errorMessage);
		}
	}
}
