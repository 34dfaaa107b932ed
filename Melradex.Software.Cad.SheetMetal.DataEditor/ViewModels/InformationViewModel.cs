using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Input;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Commands;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Utility;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
    public class InformationViewModel : PopupWindowViewModelBase
    {
        private string productName = string.Empty;
        private string productVersion = string.Empty;
        private string buildVersion = string.Empty;
        private string productDescription = string.Empty;
        private ILocalization localization;
        private string company = string.Empty;
        private string hyperLink = string.Empty;
        private string hyperLinkText = string.Empty;
        private string copyright = string.Empty;
        /// <summary>
        /// This list is filled only in the constructor. OtherCopyrights returns the list itself,
        /// not a copy, so callers can change its contents.
        /// </summary>
        private List<string> otherCopyrights = new List<string>();

        public InformationViewModel()
        {
            var assembly = Assembly.GetExecutingAssembly();
            object[] customAttributes = assembly.GetCustomAttributes(false);
            // Only an exact type match is used, so attributes derived from these types are
            // ignored.
            foreach (Attribute attribute in customAttributes)
            {
                Type type = attribute.GetType();

                if (type == typeof(AssemblyProductAttribute))
                {
                    productName = ((AssemblyProductAttribute) attribute).Product;
                }
                else if (type == typeof(AssemblyDescriptionAttribute))
                {
                    productDescription = ((AssemblyDescriptionAttribute) attribute).Description;
                }
                else if (type == typeof(AssemblyCompanyAttribute))
                {
                    company = ((AssemblyCompanyAttribute) attribute).Company;
                }
                else if (type == typeof(AssemblyCopyrightAttribute))
                {
                    copyright = ((AssemblyCopyrightAttribute) attribute).Copyright;
                }
                else if (type == typeof(AssemblyVersionAttribute))
                {
                    buildVersion = ((AssemblyVersionAttribute) attribute).Version;
                }
            }

            // The AssemblyVersion attribute value is always overwritten by the version from the
            // assembly name.
            buildVersion = assembly.GetName().Version.ToString();
            buildVersion = Localization.GetLocalizedMelradexMessage(60411, "Version") + " " + buildVersion;
            productVersion = Version.AUTOVERSION;

            // The product name from the attribute is passed as the default text for this lookup.
            var localizedProductName = Localization.GetLocalizedMelradexMessage(60811, productName);
            // If localization returns empty, productName is assigned to itself through
            // ProductName, which keeps the attribute value.
            productName = string.IsNullOrEmpty(localizedProductName) ? ProductName : localizedProductName;
            
            // A marker default: if the localized description comes back as this text, no localized
            // description exists.
            var unknownInformation = "???";

            var localizedProductDescription = Localization.GetLocalizedMelradexMessage(60812, unknownInformation);
            // The attribute description is kept when the lookup returns an empty string or the
            // marker. For example, if the attribute gives "X" and the lookup returns "???",
            // productDescription stays "X".
            productDescription = string.IsNullOrEmpty(localizedProductDescription) || localizedProductDescription.Equals(unknownInformation) ? productDescription : localizedProductDescription;

            // Falls back to the product name when neither the attribute nor localization gave a
            // description.
            productDescription = string.IsNullOrEmpty(productDescription) || productDescription.Equals(unknownInformation) ? productName : productDescription;

            // This uses the field directly; it is not null here only because the Localization
            // getter above was already called and filled it.
            hyperLink = localization.GetLocalizedMelradexMessage(60412, "http://www.vendor.example/de/content/blechabwicklung"); // URL
            hyperLinkText = localization.GetLocalizedMelradexMessage(60413, "http://www.vendor.example"); // URL

            var collector = ServiceLocator.Current.GetInstance<ICopyrightsCollector>() as CopyrightsCollector;
            if (collector != null)
            {
                foreach (var copyrightInformation in collector.List)
                {
                    otherCopyrights.Add(copyrightInformation.Text);
                }
            }
        }

        public string ProductName
        {
            get { return productName; }
        }

        public string ProductVersion
        {
            get { return productVersion; }
        }

        public string BuildVersion
        {
            get { return buildVersion; }
        }

        public string ProductDescription
        {
            get { return productDescription; }
        }

        public string Company
        {
            get { return company; }
        }

        public string Copyright
        {
            get { return copyright; }
        }

        public ICollection<string> OtherCopyrights
        {
            get { return otherCopyrights; }
        }

        public string OtherCopyrightsText
        {
            get
            {
                string other = "";
                // Entries are joined with newlines, and a newline is added only once the text is
                // non-empty. For example, ["A","B"] gives "A", a newline, then "B". ["","B"] gives
                // just "B", because the empty first entry leaves the text empty. ["A","","C"]
                // gives "A" followed by two newlines and then "C".
                foreach (string otherCopyright in otherCopyrights)
                {
                    if (string.IsNullOrEmpty(other))
                    {
                        other += otherCopyright;
                    }
                    else
                    {
                        other += Environment.NewLine + otherCopyright;
                    }
                }

                return other;
            }
        }

        public string HyperLink
        {
            get { return hyperLink; }
        }

        public string HyperLinkText
        {
            get { return hyperLinkText; }
        }

        public ICommand CloseCommand
        {
            // Closing reuses the base cancel command.
            get { return CancelCommand; }
        }

		/// <summary>
		/// The instance is resolved on first use and cached in the field, so later calls return the
		/// same object. In design mode it comes from DesignMode instead of the service locator.
		/// </summary>
		protected ILocalization Localization
		{
			get
			{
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
	}
}
