using System;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{

    public class AboutCommandDefinition : CommandDefinition
    {
        
        #region Public Properties

        public string Product { get; protected set; }
        public string ProductDescription { get; protected set; }
        public string ProductVersion { get; protected set; }
        public string BuildDate { get; protected set; }
        public string Company { get; protected set; }
        public string Copyright { get; protected set; }
        /// <summary>
        /// Stays an empty string unless the manager's add-in is a ComponentManagerAddin, in which
        /// case it holds the formatted catalog directory.
        /// </summary>
        public string ComponentCatalog { get; private set; }
        #endregion

        #region Constructor

        public AboutCommandDefinition(CommandManager manager)
            : base("About", manager)
        {
            System.Reflection.Assembly ass = System.Reflection.Assembly.GetAssembly(manager.Addin.GetType());
            System.Reflection.AssemblyName assemblyName = ass.GetName();
            // Starts from the version in the assembly name; an AssemblyVersionAttribute found in
            // the loop below replaces it.
            string version = assemblyName.Version.ToString();

            object[] infoCollection = ass.GetCustomAttributes(false);
            foreach ( System.Attribute attribute in infoCollection )
            {
                if ( attribute is System.Reflection.AssemblyProductAttribute )
                {
                    Product = ((System.Reflection.AssemblyProductAttribute)attribute).Product;
                }
                if ( attribute is System.Reflection.AssemblyDescriptionAttribute )
                {
                    ProductDescription = ((System.Reflection.AssemblyDescriptionAttribute)attribute).Description;
                }
                if ( attribute is System.Reflection.AssemblyCompanyAttribute )
                {
                    Company = ((System.Reflection.AssemblyCompanyAttribute)attribute).Company;
                }
                if ( attribute is System.Reflection.AssemblyCopyrightAttribute )
                {
                    Copyright = ((System.Reflection.AssemblyCopyrightAttribute)attribute).Copyright;
                }
                if ( attribute is System.Reflection.AssemblyVersionAttribute )
                {
                    version = ((System.Reflection.AssemblyVersionAttribute)attribute).Version;
                }
            }

            // These are assigned after the loop, so the resource texts win over any product and
            // description attributes read above.
            Product = Resources.Message_ComponentManager;
            ProductDescription = Resources.Message_ComponentManagerDescription;
            ProductVersion = string.Format(Resources.Message_Version, version);
            BuildDate = string.Format(Resources.Message_BuildDate, Version.DATE);
            ComponentCatalog = "";
            ComponentManagerAddin addin;
            if(manager.Addin is ComponentManagerAddin)
            {
                addin = manager.Addin as ComponentManagerAddin;
                ComponentCatalog = string.Format(Resources.Message_125, addin.ComponentManager.CatalogDirectory);
            }
            // Uses the resource-based Product set above, so all three About texts name the product
            // from resources.
            DisplayName = string.Format(Resources.Message_CmdAbout, Product);
            Description = string.Format(Resources.Message_CmdAboutDescription, Product);
            ShortDescription = string.Format(Resources.Message_CmdAboutShortDescription, Product);

            SmallBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.AboutCommandSmall.bmp";
            LargeBitmapResource = "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.AboutCommandLarge.bmp";

            // The About command does not modify the document and needs no license check.
            IsModifying = false;
            Blocking = BlockingMode.Independant;
            IsLicenseProtected = false;
        }

        #endregion

        #region Public Methods

        public override Command CreateCommand(CommandManager manager)
        {
			return new AboutCommand(manager, this);
        }

        #endregion

    }
}
