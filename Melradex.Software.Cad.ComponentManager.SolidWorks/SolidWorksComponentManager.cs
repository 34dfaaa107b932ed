/*
 * Holds the add-in and a catalog of components that is loaded lazily from the configured library
 * path. GetComponent loads the catalog when first needed and searches it recursively for the GUID
 * carried by a tagged document. ReloadCatalog drops and rereads it. The static helpers index a
 * component's documents and parameters so that SolidWorksComponentDocument can match them by GUID
 * and by dimension name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Windows.Controls;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// Applies component definition to SolidWorks active document.
    /// </summary>
    internal class SolidWorksComponentManager : IDisposable
    {
        #region Private Attributes

        /// <summary>
        /// Stays null until LoadCatalog succeeds, and remains null if the library directory is
        /// missing or loading throws; GetComponent then returns null.
        /// </summary>
        private ComponentFolder _componentCatalog;

        #endregion

        #region Public Properties

        /// <summary>
        /// SolidWorks component manager AddIn.
        /// </summary>
        internal ComponentManagerAddin Addin { get; private set; }

        /// <summary>
        /// Directory containing catalog of components.
        /// </summary>
        internal string CatalogDirectory
        {
            get
            {
                // The configuration is loaded again on every read, so this reflects the current
                // setting even if the cached catalog came from an earlier path.
                Config config = Config.Load();
                return config.LibraryPath.FullName;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates component document instance from active document in SolidWorks.
        /// </summary>
        internal SolidWorksComponentManager(ComponentManagerAddin addin)
        {
            _componentCatalog = null;

            Addin = addin;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns SolidWorks document type of root component.
        /// </summary>
        internal static swDocumentTypes_e GetComponentRootDocumentType(Component component)
        {
            // The type is decided by the root document's file name, so its File must already be
            // set.
            return GetComponentDocumentType(component.RootComponent);
        }

        /// <summary>
        /// Returns SolidWorks document type of component item.
        /// </summary>
        internal static swDocumentTypes_e GetComponentDocumentType(ComponentDoc componentDoc)
        {
            // Only the file name is examined; the file itself is not opened.
            return Documents.GetDocumentType(componentDoc.File.Name);
        }

        /// <summary>
        /// Obtains component with given definition.
        /// </summary>
        internal Component GetComponent(SolidWorksComponentDocument componentModel)
        {
            // Untagged documents never match a catalog entry; reading IsComponent also loads the
            // document's GUID used below.
            if (componentModel.IsComponent)
            {
                LoadCatalog();

                if (_componentCatalog != null)
                {
                    foreach (Component nextComponent in _componentCatalog.SubTemplatesRecursive)
                    {
                        // A linear search on every call; the first component with an equal Guid in
                        // the recursive enumeration is returned.
                        if (componentModel.ComponentGuid == nextComponent.Guid)
                        {
                            return nextComponent;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns dictionary of component parameters keyed on identifier (unique name).
        /// </summary>
        internal static Dictionary<string, ComponentParameter> GetComponentParameters(Component component)
        {
            Dictionary<string, ComponentParameter> componentParameters = new Dictionary<string, ComponentParameter>();

            foreach (ComponentParameter nextParameter in component.Parameters)
            {
                // Dictionary.Add throws on a repeated Id, so a component with two parameters
                // sharing an Id cannot be indexed.
                componentParameters.Add(nextParameter.Id, nextParameter);
            }

            return componentParameters;
        }

        /// <summary>
        /// Returns dictionary of component docs keyed on identifier (unique name).
        /// </summary>
        internal static Dictionary<string, ComponentDoc> GetComponentDocuments(Component component)
        {
            Dictionary <string, ComponentDoc>  componentDocuments = new Dictionary<string,ComponentDoc>();

            foreach (ComponentDoc nextComponentDoc in component.Components)
            {
                // Indexed by Guid; SolidWorksComponentDocument looks entries up by ComponentGuid
                // for the root and ItemGuid for occurrences, and a repeated Guid makes Add throw.
                componentDocuments.Add(nextComponentDoc.Guid, nextComponentDoc);
            }

            return componentDocuments;
        }

        /// <summary>
        /// Reloads component catalog.
        /// </summary>
        internal void ReloadCatalog()
        {
            // Clearing the field first is what makes LoadCatalog read again; if the reload fails,
            // the catalog stays null.
            _componentCatalog = null;
            LoadCatalog();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads catalog of components.
        /// </summary>
        private void LoadCatalog()
        {
            // The catalog is loaded at most once until ReloadCatalog or Dispose clears the field.
            if (_componentCatalog == null)
            {
                try
                {
                    Config config = Config.Load();

                    // A missing library directory leaves the catalog null without reporting
                    // anything.
                    if (config.LibraryPath.Exists)
                    {
                        _componentCatalog = new ComponentFolder(config.LibraryPath.FullName);
                    }
                }
                catch (Exception exception)
                {
                    // Errors are reported through the add-in and not rethrown, so callers see only
                    // a null catalog.
                    Addin.ReportException(exception);
                    _componentCatalog = null;
                }
            }
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Only references are dropped here; nothing else is released.
            _componentCatalog = null;
            Addin = null;
        }

        #endregion
    }
}
