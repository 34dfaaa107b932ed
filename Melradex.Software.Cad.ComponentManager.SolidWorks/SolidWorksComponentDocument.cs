/*
 * Wraps one SolidWorks model document and reads or writes the component identification attribute
 * on it. It also moves parameter and unit data between that document, its assembly tree and a
 * catalog component. The attribute is looked up lazily on the first read of IsComponent, which
 * also fills ComponentGuid, ComponentName and ItemGuid. GetComponentValues fetches the matching
 * catalog component through the manager, then walks the root and its tagged occurrences depth
 * first to fill in file locations and parameter values. SetComponentValues pushes parameter values
 * down the same tree. SetUnitSystem and FindDataForDefinition first gather every distinct loaded
 * model reachable from the root, keyed by path, and then change unit preferences or collect
 * dimensions as parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility.UserPreferences;
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// Component model associated with a SolidWorks document.
    /// </summary>
    internal class SolidWorksComponentDocument
    {
        #region Private Attributes

        /// <summary>
        /// Holds the attribute found on or attached to the document; outside callers only see it
        /// through AttributeInstance, and only while IsComponent is true.
        /// </summary>
        private ComponentIdentificationAttributeInstance _attributeInstance;
        /// <summary>
        /// Three-state cache: null means the document has not been searched yet, so the next
        /// IsComponent read queries it; RemoveComponentInformation puts it back to null.
        /// </summary>
        private bool? _isComponent;

        #endregion

        #region Public Properties

        /// <summary>
        /// Model document associated with SolidWorks component.
        /// </summary>
        internal ModelDoc2 ModelDocument { get; private set; }

        /// <summary>
        /// Component manager associated with component model.
        /// </summary>
        internal SolidWorksComponentManager ComponentManager { get; private set; }

        /// <summary>
        /// True if component model corresponds to SolidWorks part.
        /// </summary>
        internal bool IsPart
        {
            // This is ModelDoc2.GetType, the document-type query, not object.GetType; a drawing
            // document gives false here and in IsAssembly.
            get { return ModelDocument.GetType() == (int)swDocumentTypes_e.swDocPART; }
        }

        /// <summary>
        /// True if component model corresponds to SolidWorks assembly.
        /// </summary>
        internal bool IsAssembly
        {
            // Decides whether the occurrence walks below run: only an assembly is cast to
            // AssemblyDoc and asked for its components.
            get { return ModelDocument.GetType() == (int)swDocumentTypes_e.swDocASSEMBLY; }
        }

        /// <summary>
        /// Full file name of component model.
        /// </summary>
        internal string FullFileName
        {
            // Used as the dictionary key for the root document in SetUnitSystem and
            // FindDataForDefinition, where occurrences are also keyed by their path.
            get { return ModelDocument.GetPathName(); }
        }

        /// <summary>
        /// True if component model is MELRADEX component document.
        /// </summary>
        internal bool IsComponent
        {
            get
            {
                // The first read runs the attribute lookup, which also overwrites the GUID and
                // name properties; until then they keep the constructor defaults, so read
                // IsComponent before relying on them.
                if (_isComponent == null)
                {
                    _isComponent = ObtainComponentInformation();
                }

                return (bool)_isComponent;
            }
        }

        /// <summary>
        /// True if component model is root component in assembly.
        /// </summary>
        internal bool IsComponentRoot
        {
            // A root carries the same GUID as both component and item: a document tagged component
            // "A", item "A" is a root, while one tagged "A", "B" is not. IsComponent is evaluated
            // first, so the GUIDs are loaded before they are compared.
            get { return (IsComponent && (ComponentGuid == ItemGuid)); }
        }

        /// <summary>
        /// Unique identifier of component model.
        /// </summary>
        internal string ComponentGuid { get; private set; }

        /// <summary>
        /// Name of component.
        /// </summary>
        internal string ComponentName { get; private set; }

        /// <summary>
        /// Unique identifier of document.
        /// </summary>
        internal string ItemGuid { get; private set; }

        /// <summary>
        /// Component identification attribute instance.
        /// </summary>
        internal ComponentIdentificationAttributeInstance AttributeInstance
        {
            // Reading this can trigger the lazy attribute lookup through IsComponent.
            get { return IsComponent ? _attributeInstance : null; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates component model from SolidWorks model document.
        /// </summary>
        internal SolidWorksComponentDocument(ModelDoc2 modelDocument, SolidWorksComponentManager componentManager)
        {
            // The constructor makes no SolidWorks calls; the document is only searched for its
            // attribute when IsComponent is first read.
            ModelDocument = modelDocument;
            ComponentManager = componentManager;
            _attributeInstance = null;
            _isComponent = null;

            // These defaults stand until ObtainComponentInformation or MakeComponentDocument
            // replaces them.
            ComponentGuid = "";
            ComponentName = "Unknown";
            ItemGuid = "";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Obtains component definition from attribute on SolidWorks root document.
        /// </summary>
        public Component GetComponentValues()
        {
            // Untagged documents and non-root tagged documents give null rather than an exception;
            // this check also performs the lazy attribute read.
            if (!IsComponentRoot)
            {
                return null;
            }

            // The catalog is searched by ComponentGuid; null comes back when the catalog could not
            // be loaded or holds no component with that GUID.
            Component componentTemplate = ComponentManager.GetComponent(this);

            if (componentTemplate == null)
            {
                throw new ApplicationException(String.Format(Resources.Message_227, ComponentName));
            }

            // The length unit is read from the document, while the angle unit is always set to
            // degrees, matching the degree strings written by GetParameterValues.
            string documentUnits = Documents.GetDocumentUnitsString(ModelDocument, swUserUnitsType_e.swLengthUnit);
            componentTemplate.Units = new BaseUnits(documentUnits, "°");

            // Documents are keyed by GUID and parameters by Id. GetParameterValues removes each
            // parameter as soon as it is matched, so this dictionary shrinks as the tree is
            // walked. The first document visited with a matching dimension supplies the value.
            Dictionary<string, ComponentDoc> componentDocuments = SolidWorksComponentManager.GetComponentDocuments(componentTemplate);
            Dictionary<string, ComponentParameter> componentParameters = SolidWorksComponentManager.GetComponentParameters(componentTemplate);

            ComponentDoc componentDoc = null;
            // The root's own entry is found by ComponentGuid, which equals ItemGuid for a root.
            // Its File becomes the open document's path, and the template Name becomes that file
            // name without extension, so "Bracket.SLDASM" gives "Bracket".
            if (componentDocuments.TryGetValue(ComponentGuid, out componentDoc))
            {
                componentDoc.File = new FileInfo(ModelDocument.GetPathName());
                componentTemplate.Name = Path.GetFileNameWithoutExtension(componentDoc.File.FullName);
            }

            // The root is read before any occurrence, so its dimensions take precedence over
            // same-named dimensions deeper in the tree.
            GetParameterValues(ModelDocument, ref componentParameters);

            if (IsAssembly)
            {
                AssemblyDoc assemblyDoc = (AssemblyDoc)ModelDocument;
                // GetComponents(true) returns only top-level occurrences; GetItemNamesAndValues
                // walks the tagged sub-assemblies below them.
                object[] allOccurrences = (object[])assemblyDoc.GetComponents(true);

                // GetComponents can return null, for instance for an assembly without components;
                // the walk is then simply skipped.
                if (allOccurrences != null)
                {
                    foreach (object nextOccurrence in allOccurrences)
                    {
                        Component2 solidWorksComponent = (Component2)nextOccurrence;
                        swComponentSuppressionState_e suppressionValue = (swComponentSuppressionState_e)(solidWorksComponent.GetSuppression());

                        // Fully resolved and resolved occurrences pass. Suppressed, lightweight,
                        // fully lightweight or any other state aborts the whole read with an
                        // exception, so no partly filled template is returned.
                        switch (suppressionValue)
                        {
                            case swComponentSuppressionState_e.swComponentFullyResolved:
                                break;

                            case swComponentSuppressionState_e.swComponentResolved:
                                break;

                            case swComponentSuppressionState_e.swComponentSuppressed:
                                throw new ApplicationException(Resources.Message_218);

                            case swComponentSuppressionState_e.swComponentLightweight:
                                throw new ApplicationException(Resources.Message_219);

                            case swComponentSuppressionState_e.swComponentFullyLightweight:
                                throw new ApplicationException(Resources.Message_220);

                            default:
                                throw new ApplicationException("Unknown component suppression state");
                        }

                        // The as-cast gives null when no model is returned, and such occurrences
                        // are skipped without error.
                        ModelDoc2 partModelDoc = solidWorksComponent.GetModelDoc2() as ModelDoc2;

                        if (partModelDoc != null)
                        {
                            // A fresh wrapper is made for every occurrence, so several occurrences
                            // of one file are each visited and each looks up its own attribute.
                            SolidWorksComponentDocument swComponentDocument = new SolidWorksComponentDocument(partModelDoc, ComponentManager);

                            // Only occurrences tagged as components contribute file locations and
                            // parameter values, those of their own tagged occurrences included.
                            GetItemNamesAndValues(swComponentDocument, componentDocuments, ref componentParameters);
                        }
                    }
                }
            }

            return componentTemplate;
        }

        /// <summary>
        /// Applies component definition to SolidWorks root document as attribute.
        /// </summary>
        public void SetComponentValues(Component componentTemplate)
        {
            // Unlike the read path, this dictionary is never reduced, so every document in the
            // tree with a dimension of a matching name receives the value. No IsComponent check is
            // made before writing.
            Dictionary<string, ComponentParameter> componentParameters = SolidWorksComponentManager.GetComponentParameters(componentTemplate);

            SetParameterValues(ModelDocument, componentParameters);
        }

        /// <summary>
        /// Sets default property values on SolidWorks document.
        /// </summary>
        public void SetDefaultProperties()
        {
            // Not implemented.
        }

        /// <summary>
        /// Changes the unit system of SolidWorks documents for component.
        /// </summary>
        public void SetUnitSystem(Component componentTemplate)
        {
            // Find all documents for definition.

            Dictionary<string, ModelDoc2> modelDocumentsForDefinition = new Dictionary<string, ModelDoc2>();

            // The root goes in first. GetDocumentsForDefinition adds a path only if it is not
            // present yet, so each file is changed once however many occurrences it has.
            modelDocumentsForDefinition.Add(FullFileName, ModelDocument);

            if (IsAssembly)
            {
                AssemblyDoc assemblyDoc = (AssemblyDoc)ModelDocument;
                // Unlike the parameter paths, no suppression check is made here; occurrences
                // without a loaded model are just skipped inside GetDocumentsForDefinition.
                object[] allOccurrences = (object[])assemblyDoc.GetComponents(true);

                if (allOccurrences != null)
                {
                    foreach (object nextOccurrence in allOccurrences)
                    {
                        Component2 solidWorksComponent = (Component2)nextOccurrence;
                        GetDocumentsForDefinition(solidWorksComponent, ref modelDocumentsForDefinition);
                    }
                }
            }

            // Change unit systems of models.

            bool siUnits = componentTemplate.IsSiUnits;

            foreach (ModelDoc2 modelDocument in modelDocumentsForDefinition.Values)
            {
                // Documents for which Documents.IsFutureVersion is true are left as they are, as
                // SetParameterValues also does.
                if (Documents.IsFutureVersion(modelDocument))
                {
                    continue;      
                }

                // Unit system.

                UserPreferenceInteger unitSystemUserPreferences = new UserPreferenceInteger(
                    modelDocument, swUserPreferenceIntegerValue_e.swUnitSystem);

                // A custom unit system is never changed. A document already in MMGS with SI
                // requested, or in IPS with SI not requested, is skipped. Any other system is
                // rewritten, so an MKS document with siUnits true ends up MMGS with millimetre
                // lengths and two decimals.
                if (unitSystemUserPreferences.Value != (int)swUnitSystem_e.swUnitSystem_Custom)
                {
                    // Don't change custom unit systems.

                    if (unitSystemUserPreferences.Value == (int)swUnitSystem_e.swUnitSystem_MMGS && siUnits)
                    {
                        // Already in requested unit system.

                        continue;
                    }

                    if (unitSystemUserPreferences.Value == (int)swUnitSystem_e.swUnitSystem_IPS && !siUnits)
                    {
                        // Already in requested unit system.

                        continue;
                    }

                    // Units.

                    UserPreferenceInteger lengthDimensionUnitPrefs = new UserPreferenceInteger(modelDocument,
                        swUserPreferenceIntegerValue_e.swUnitsLinear);
                    // Each wrapper pairs this document with one integer preference; the branches
                    // below assign their Value properties.
                    UserPreferenceInteger lengthDisplayUnitPrefs = new UserPreferenceInteger(modelDocument,
                        swUserPreferenceIntegerValue_e.swUnitsLinearDecimalDisplay);
                    UserPreferenceInteger lengthDecimalsUnitPrefs = new UserPreferenceInteger(modelDocument,
                        swUserPreferenceIntegerValue_e.swUnitsLinearDecimalPlaces);

                    UserPreferenceInteger massLengthUnitPrefs = new UserPreferenceInteger(modelDocument,
                        swUserPreferenceIntegerValue_e.swUnitsMassPropLength);
                    UserPreferenceInteger massDecimalUnitPrefs = new UserPreferenceInteger(modelDocument,
                        swUserPreferenceIntegerValue_e.swUnitsMassPropDecimalPlaces);
                    UserPreferenceInteger massDimensionUnitPrefs = new UserPreferenceInteger(modelDocument,
                        swUserPreferenceIntegerValue_e.swUnitsMassPropMass);
                    UserPreferenceInteger massVolumeUnitPrefs = new UserPreferenceInteger(modelDocument,
                        swUserPreferenceIntegerValue_e.swUnitsMassPropVolume);

                    UserPreferenceInteger otherUnitPrefs1 = new UserPreferenceInteger(modelDocument,
                        (swUserPreferenceIntegerValue_e)262);
                    UserPreferenceInteger otherUnitPrefs2 = new UserPreferenceInteger(modelDocument,
                        (swUserPreferenceIntegerValue_e)333);

                    // Both branches write the same preferences with different values. The unit
                    // system itself is assigned last, after the individual unit settings.
                    if (siUnits)
                    {
                        // SI units.

                        lengthDimensionUnitPrefs.Value = (int)swLengthUnit_e.swMM;
                        lengthDisplayUnitPrefs.Value = (int)swFractionDisplay_e.swDECIMAL;
                        // Two decimal places for millimetres here, against four for inches in the
                        // IPS branch.
                        lengthDecimalsUnitPrefs.Value = 2;

                        massLengthUnitPrefs.Value = (int)swLengthUnit_e.swMM;
                        massDecimalUnitPrefs.Value = 2;
                        massDimensionUnitPrefs.Value = 2;
                        massVolumeUnitPrefs.Value = 4;

                        otherUnitPrefs1.Value = 3;
                        otherUnitPrefs2.Value = 1;

                        // Setting MMGS here means a later call with siUnits true skips this
                        // document through the check above.
                        unitSystemUserPreferences.Value = (int)swUnitSystem_e.swUnitSystem_MMGS;
                    }
                    else 
                    {
                        // IPS units.

                        lengthDimensionUnitPrefs.Value = (int)swLengthUnit_e.swINCHES;
                        // Length display is decimal in both systems; only the unit and the number
                        // of places differ.
                        lengthDisplayUnitPrefs.Value = (int)swFractionDisplay_e.swDECIMAL;
                        lengthDecimalsUnitPrefs.Value = 4;

                        massLengthUnitPrefs.Value = (int)swLengthUnit_e.swINCHES;
                        massDecimalUnitPrefs.Value = 4;
                        massDimensionUnitPrefs.Value = 4;
                        massVolumeUnitPrefs.Value = 9;

                        otherUnitPrefs1.Value = 6;
                        otherUnitPrefs2.Value = 3;

                        // Setting IPS here means a later call with siUnits false skips this
                        // document.
                        unitSystemUserPreferences.Value = (int)swUnitSystem_e.swUnitSystem_IPS;
                    }
                }
            }
        }

        /// <summary>
        /// Finds all models associated with SolidWorksComponent definition.
        /// </summary>
        public void FindDataForDefinition(out Dictionary<string, ModelDoc2> modelDocuments, out Dictionary<string, ComponentParameter> modelParameters)
        {
            // Find all models for definition.

            modelDocuments = new Dictionary<string, ModelDoc2>();
            // Both outputs are always new dictionaries, so a caller's earlier contents are
            // discarded.
            modelParameters = new Dictionary<string, ComponentParameter>();

            // The root is keyed by its own path, and the occurrence walk below skips paths already
            // present.
            modelDocuments.Add(FullFileName, ModelDocument);

            if (IsAssembly)
            {
                AssemblyDoc assemblyDoc = (AssemblyDoc)ModelDocument;
                object[] allOccurrences = (object[])assemblyDoc.GetComponents(true);

                if (allOccurrences != null)
                {
                    foreach (object nextOccurrence in allOccurrences)
                    {
                        Component2 solidWorksComponent = (Component2)nextOccurrence;
                        GetDocumentsForDefinition(solidWorksComponent, ref modelDocuments);
                    }
                }
            }

            // FindParametersForDefinition ignores names it has already seen. When two documents
            // define a dimension of the same name, the first one enumerated here supplies the
            // parameter.
            foreach (ModelDoc2 modelDocument in modelDocuments.Values)
            {
                FindParametersForDefinition(modelDocument, ref modelParameters);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Makes SolidWorks model document as MELRADEX component.
        /// </summary>
        internal void MakeComponentDocument(string componentGuid, string componentName, string itemGuid)
        {
            // Every existing identification attribute is deleted first and the cached state reset,
            // so the document ends up carrying exactly the one attribute created below.
            RemoveComponentInformation();

            ComponentIdentificationAttributeDefinition attributeDefinition = (ComponentIdentificationAttributeDefinition)
                ComponentManager.Addin.AttributeManager.GetDefinition(typeof(ComponentIdentificationAttributeDefinition));

            // The attribute definition creates the instance on the document, and the three
            // identifiers are then set on it.
            _attributeInstance = (ComponentIdentificationAttributeInstance)(attributeDefinition.AttachToDocument(ModelDocument));
            _attributeInstance.ComponentGuid = componentGuid;
            _attributeInstance.ComponentName = componentName;
            _attributeInstance.ItemGuid = itemGuid;

            // The properties mirror the attribute, and the cache is set to true so IsComponent
            // does not search the document again. Passing equal componentGuid and itemGuid makes
            // the document a root.
            ComponentGuid = componentGuid;
            ComponentName = componentName;
            ItemGuid = itemGuid;
            _isComponent = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Obtains component associated with SolidWorks model.
        /// </summary>
        private bool ObtainComponentInformation()
        {
            // The attribute definition is obtained from the add-in's attribute manager by its
            // type; MakeComponentDocument and RemoveComponentInformation fetch it the same way.
            ComponentIdentificationAttributeDefinition attributeDefinition = (ComponentIdentificationAttributeDefinition)
                ComponentManager.Addin.AttributeManager.GetDefinition(typeof(ComponentIdentificationAttributeDefinition));

            // Only the first instance found is used; any further identification attributes on the
            // document are ignored.
            _attributeInstance = (ComponentIdentificationAttributeInstance)attributeDefinition.FindFirstDocumentInstance(ModelDocument);

            if (_attributeInstance != null)
            {
                // The cached identifiers are replaced by the values stored in the document's
                // attribute.
                ComponentGuid = _attributeInstance.ComponentGuid;
                ComponentName = _attributeInstance.ComponentName;
                ItemGuid = _attributeInstance.ItemGuid;

                return true;
            }
            else
            {
                // The properties keep whatever values they had and _attributeInstance stays null,
                // so AttributeInstance and GetComponent yield null.
                return false;
            }
        }

        /// <summary>
        /// Removes component model identification from SolidWorks model document.
        /// </summary>
        private void RemoveComponentInformation()
        {
            // In-memory state is cleared before the document's attributes are deleted.
            // ComponentName becomes empty here rather than the constructor's "Unknown".
            _attributeInstance = null;
            ComponentGuid = "";
            ComponentName = "";
            ItemGuid = "";
            _isComponent = null;

            ComponentIdentificationAttributeDefinition attributeDefinition = (ComponentIdentificationAttributeDefinition)
                ComponentManager.Addin.AttributeManager.GetDefinition(typeof(ComponentIdentificationAttributeDefinition));

            List<AttributeInstance> attributeInstances = attributeDefinition.FindAllDocumentInstances(ModelDocument);

            // Every identification instance on the document is deleted, not only the first one.
            foreach (AttributeInstance nextInstance in attributeInstances)
            {
                nextInstance.Delete();
            }
        }

        /// <summary>
        /// Obtains component names and parameters values containing in assembly.
        /// </summary>
        private static void GetItemNamesAndValues(SolidWorksComponentDocument componentModel, Dictionary<string, ComponentDoc> componentDocuments, ref Dictionary<string, ComponentParameter> componentParameters)
        {
            // Depth-first recursion: an untagged document is skipped together with everything
            // below it, so tagged parts under an untagged sub-assembly are never reached.
            if (componentModel.IsComponent)
            {
                ComponentDoc componentDoc = null;
                // Each tagged document finds its own entry by ItemGuid, not ComponentGuid. Without
                // a matching entry only its parameters are read.
                if (componentDocuments.TryGetValue(componentModel.ItemGuid, out componentDoc))
                {
                    componentDoc.File = new FileInfo(componentModel.ModelDocument.GetPathName());
                }

                // Parameters matched by earlier documents have already been removed, so this
                // document only fills the values still missing.
                GetParameterValues(componentModel.ModelDocument, ref componentParameters);

                if (componentModel.IsAssembly)
                {
                    AssemblyDoc assemblyDoc = (AssemblyDoc)componentModel.ModelDocument;
                    object[] allOccurrences = (object[])assemblyDoc.GetComponents(true);

                    if (allOccurrences != null)
                    {
                        foreach (object nextOccurrence in allOccurrences)
                        {
                            Component2 solidWorksComponent = (Component2)nextOccurrence;
                            // The same suppression rule as at the top level applies at every
                            // depth; any blocked occurrence aborts the whole read.
                            swComponentSuppressionState_e suppressionValue = (swComponentSuppressionState_e)(solidWorksComponent.GetSuppression());

                            switch (suppressionValue)
                            {
                                case swComponentSuppressionState_e.swComponentFullyResolved:
                                    break;

                                case swComponentSuppressionState_e.swComponentResolved:
                                    break;

                                case swComponentSuppressionState_e.swComponentSuppressed:
                                    throw new ApplicationException(Resources.Message_218);

                                case swComponentSuppressionState_e.swComponentLightweight:
                                    throw new ApplicationException(Resources.Message_219);

                                case swComponentSuppressionState_e.swComponentFullyLightweight:
                                    throw new ApplicationException(Resources.Message_220);

                                default:
                                    throw new ApplicationException("Unknown component suppression state");
                            }

                            ModelDoc2 partModelDoc = solidWorksComponent.GetModelDoc2() as ModelDoc2;

                            if (partModelDoc != null)
                            {
                                // The child wrapper shares the parent's component manager so its
                                // lazy attribute lookup works the same way.
                                SolidWorksComponentDocument swComponentDocument = new SolidWorksComponentDocument(partModelDoc, componentModel.ComponentManager);

                                GetItemNamesAndValues(swComponentDocument, componentDocuments, ref componentParameters);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Obtains parameters values from SolidWorks model.
        /// </summary>
        private static void GetParameterValues(ModelDoc2 modelDocument, ref Dictionary<string, ComponentParameter> componentParameters)
        {
            // The names are copied into a list before the search, so removals from the dictionary
            // during the loop don't alter the list handed to FindDimensionsByName.
            List<string> parameterNames = new List<string>(componentParameters.Keys);
            // Global variables and derived mass values are searched as well as ordinary
            // dimensions.
            DimensionSearchFilter searchFilter = DimensionSearchFilter.IncludeGlobalVariables | DimensionSearchFilter.IncludeDerivedMass;

            using (FindDimensionsByName findDimensions = new FindDimensionsByName(modelDocument, parameterNames, searchFilter))
            {
                foreach (Dimension dimension in findDimensions)
                {
                    // Once every parameter has been matched, the remaining dimensions are passed
                    // over without lookups.
                    if (componentParameters.Count > 0)
                    {
                        ComponentParameter componentParameter = null;

                        // A dimension matches a parameter when its name equals the parameter's Id.
                        if (componentParameters.TryGetValue(dimension.Name, out componentParameter))
                        {
                            switch ((swDimensionParamType_e)(dimension.GetType()))
                            {
                                case swDimensionParamType_e.swDimensionParamTypeDoubleLinear:
                                    // A linear dimension is only read into a parameter whose unit
                                    // type is one of these length names. Other parameters stay in
                                    // the dictionary for later documents.
                                    if (componentParameter.Value.Unit.Type.Name.Equals("Meter") ||
                                        componentParameter.Value.Unit.Type.Name.Equals("Inch") ||
                                        componentParameter.Value.Unit.Type.Name.Equals("Feet") ||
                                        componentParameter.Value.Unit.Type.Name.Equals("Yard") ||
                                        componentParameter.Value.Unit.Type.Name.Equals("Mile"))
                                    {
                                        // GetSystemValue3 returns values in system units for this
                                        // configuration, so a 25 mm dimension gives 0.025 and the
                                        // parameter becomes "0.025m".
                                        double[] metersValues = (double[])dimension.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, "");
                                        componentParameter.Value.Value = metersValues[0] + "m";
                                        // Removing the entry makes this the final value; later
                                        // documents with the same dimension name leave it alone.
                                        componentParameters.Remove(dimension.Name);
                                    }

                                    break;

                                case swDimensionParamType_e.swDimensionParamTypeDoubleAngular:
                                    if (componentParameter.Value.Unit.Type.Name.Equals("Degree"))
                                    {
                                        double[] angleValues = (double[])dimension.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, "");
                                        // Radians become degrees: a system value of π/2 gives 90,
                                        // stored as "90°".
                                        componentParameter.Value.Value = (180 / Math.PI) * angleValues[0] + "°";
                                        componentParameters.Remove(dimension.Name);
                                    }

                                    break;

                                case swDimensionParamType_e.swDimensionParamTypeInteger:
                                    if (componentParameter.Value.Unit.Type.Name.Equals("None"))
                                    {
                                        double[] numberValues = (double[])dimension.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, "");
                                        // An integer dimension is read as a double and stored as
                                        // its plain string form, without a unit.
                                        componentParameter.Value.Value = numberValues[0].ToString();
                                        componentParameters.Remove(dimension.Name);
                                    }

                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets parameters values to SolidWorks model.
        /// </summary>
        private static void SetParameterValues(ModelDoc2 modelDocument, Dictionary<string, ComponentParameter> componentParameters)
        {
            // Returning here also skips the occurrence walk below, so nothing under such a
            // document is written either.
            if (Documents.IsFutureVersion(modelDocument))
            {
                return;
            }

            List<string> parameterNames = new List<string>(componentParameters.Keys);
            DimensionSearchFilter searchFilter = DimensionSearchFilter.IncludeGlobalVariables | DimensionSearchFilter.IncludeDerivedMass;

            using (FindDimensionsByName findDimensions = new FindDimensionsByName(modelDocument, parameterNames, searchFilter))
            {
                foreach (Dimension dimension in findDimensions)
                {
                    ComponentParameter componentParameter = null;

                    // A dimension whose name is not a parameter Id, or whose type and unit fall
                    // outside the cases below, is left unchanged.
                    if (componentParameters.TryGetValue(dimension.Name, out componentParameter))
                    {
                        double? parameterValue = null;
                        double convertFactor;

                        switch ((swDimensionParamType_e)(dimension.GetType()))
                        {
                            case swDimensionParamType_e.swDimensionParamTypeDoubleLinear:
                                // Linear values are converted to metres: a parameter of 2 with a
                                // factor of 0.0254 sends 0.0508 to SolidWorks. If ConvertFactor
                                // reports no conversion, the dimension is not written.
                                if (PhysicalUnit.ConvertFactor(componentParameter.Value.Unit, new PhysicalUnit("m"), out convertFactor))
                                {
                                    parameterValue = convertFactor * componentParameter.Value.GetValue();
                                }

                                break;

                            case swDimensionParamType_e.swDimensionParamTypeDoubleAngular:
                                if (componentParameter.Value.Unit.Type.Name.Equals("Degree"))
                                {
                                    // Degrees become radians: 90 gives about 1.5708.
                                    parameterValue = (Math.PI / 180.0) * componentParameter.Value.GetValue();
                                }

                                break;

                            case swDimensionParamType_e.swDimensionParamTypeInteger:
                                if (componentParameter.Value.Unit.Type.Name.Equals("None"))
                                {
                                    parameterValue = componentParameter.Value.GetValue();
                                }

                                break;

                            default:
                                break;
                        }

                        if (parameterValue != null)
                        {
                            // Values are written to all configurations, whereas the read path only
                            // reads the current configuration.
                            dimension.SetSystemValue3((double)parameterValue, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                        }
                    }
                }
            }

            // Every loaded occurrence is written recursively with the full dictionary. An
            // occurrence file that appears several times is written each time.
            if (modelDocument.GetType() == (int)swDocumentTypes_e.swDocASSEMBLY)
            {
                AssemblyDoc assemblyDoc = (AssemblyDoc)modelDocument;
                object[] occurrences = (object[])assemblyDoc.GetComponents(true);

                if (occurrences != null)
                {
                    foreach (object occurrence in occurrences)
                    {
                        Component2 solidWorksComponent = (Component2)occurrence;
                        swComponentSuppressionState_e suppressionValue = (swComponentSuppressionState_e)(solidWorksComponent.GetSuppression());

                        switch (suppressionValue)
                        {
                            case swComponentSuppressionState_e.swComponentFullyResolved:
                                break;

                            case swComponentSuppressionState_e.swComponentResolved:
                                break;

                            // These messages differ from the read path's. An exception here
                            // arrives after this document's own dimensions have already been
                            // written.
                            case swComponentSuppressionState_e.swComponentSuppressed:
                                throw new ApplicationException(Resources.Message_221);

                            case swComponentSuppressionState_e.swComponentLightweight:
                                throw new ApplicationException(Resources.Message_222);

                            case swComponentSuppressionState_e.swComponentFullyLightweight:
                                throw new ApplicationException(Resources.Message_223);

                            default:
                                throw new ApplicationException("Unknown component suppression state");
                        }

                        ModelDoc2 partModelDoc = solidWorksComponent.GetModelDoc2() as ModelDoc2;

                        if (partModelDoc != null)
                        {
                            SetParameterValues(partModelDoc, componentParameters);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Obtains all models for definition.
        /// </summary>
        private static void GetDocumentsForDefinition(Component2 solidWorksComponent, ref Dictionary<string, ModelDoc2> modelDocuments)
        {
            // Occurrences without a loaded model are skipped, so nothing below them is collected.
            ModelDoc2 modelDocument = solidWorksComponent.GetModelDoc2() as ModelDoc2;

            if (modelDocument != null)
            {
                string fileName = modelDocument.GetPathName();

                // Paths deduplicate the collection; the first document object seen for a path is
                // kept.
                if (!modelDocuments.ContainsKey(fileName))
                {
                    modelDocuments.Add(fileName, modelDocument);
                }

                // The recursion sits outside the duplicate check, so an assembly that appears
                // several times has its children walked each time, though no path is added twice.
                if (modelDocument.GetType() == (int)swDocumentTypes_e.swDocASSEMBLY)
                {
                    AssemblyDoc assemblyDoc = (AssemblyDoc)modelDocument;
                    object[] allOccurrences = (object[])assemblyDoc.GetComponents(true);

                    if (allOccurrences != null)
                    {
                        foreach (object nextOccurrence in allOccurrences)
                        {
                            Component2 occComponent = (Component2)nextOccurrence;
                            GetDocumentsForDefinition(occComponent, ref modelDocuments);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds parameters for SolidWorksComponent definition.
        /// </summary>
        private static void FindParametersForDefinition(ModelDoc2 modelDocument, ref Dictionary<string, ComponentParameter> modelParameters)
        {
            // Derived angles and lengths are searched as well as global variables. Derived mass is
            // not, unlike the filter used when reading and writing values.
            DimensionSearchFilter searchFilter = DimensionSearchFilter.IncludeDerivedAngle | DimensionSearchFilter.IncludeDerivedLength | DimensionSearchFilter.IncludeGlobalVariables;

            using (FindAllDimensions findDimensions = new FindAllDimensions(modelDocument, searchFilter))
            {
                foreach (Dimension dimension in findDimensions)
                {
                    string dimensionName = dimension.Name;
                    ComponentParameter existingParameter = null;

                    // A name that already exists keeps its first parameter; later values for it
                    // are not compared or merged.
                    if (!modelParameters.TryGetValue(dimensionName, out existingParameter))
                    {
                        // The same parameter from different models should only be counted once.

                        PhysicalValue initialValue = null;
                        PhysicalValue displayValue = null;

                        switch ((swDimensionParamType_e)(dimension.GetType()))
                        {
                            case swDimensionParamType_e.swDimensionParamTypeDoubleLinear:
                                double[] metersValues = (double[])dimension.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, "");

                                // Must round as the result as 1.8288000000e-003 is no good. 

                                initialValue = new PhysicalValue(Math.Round(metersValues[0], 15), new PhysicalUnit("m"), 0, Double.NaN);
                                // The display value is in inches, derived from metres: 0.0254 m
                                // gives 1 in.
                                displayValue = new PhysicalValue(Math.Round(metersValues[0] * 1000.0 / 25.4, 15), new PhysicalUnit("in"), 0, Double.NaN);
                                break;

                            case swDimensionParamType_e.swDimensionParamTypeDoubleAngular:
                                double[] angleValues = (double[])dimension.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, "");

                                // Angles are converted from radians to degrees, rounded to six
                                // places and bounded to the range -360 to 360. Initial and display
                                // values are identical.
                                initialValue = new PhysicalValue(Math.Round(180 / Math.PI * angleValues[0], 6), new PhysicalUnit("°"), -360, 360);
                                displayValue = new PhysicalValue(Math.Round(180 / Math.PI * angleValues[0], 6), new PhysicalUnit("°"), -360, 360);
                                break;

                            case swDimensionParamType_e.swDimensionParamTypeInteger:
                                double[] numberValues = (double[])dimension.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, "");

                                // Integer parameters get an empty unit and the same value for
                                // initial and display.
                                initialValue = new PhysicalValue(numberValues[0], new PhysicalUnit(""), 0, Double.NaN);
                                displayValue = new PhysicalValue(numberValues[0], new PhysicalUnit(""), 0, Double.NaN);
                                break;

                            default:
                                break;
                        }

                        // Any other dimension type produces no parameter.
                        if (initialValue != null && displayValue != null)
                        {
                            // The short name is the first character of the dimension name; for
                            // names starting with "Melradex" the character after the prefix is
                            // taken instead.
                            string shortName = dimensionName.Substring(0, 1);

                            // For example, "Width" gives "W" and "MelradexDepth" gives "D", while
                            // a name of exactly "Melradex" has length 8 and keeps "M".
                            if (dimensionName.StartsWith(@"Melradex", StringComparison.OrdinalIgnoreCase) && dimensionName.Length > 8)
                            {
                                shortName = dimensionName.Substring(8, 1);
                            }

                            // The dimension name is passed for both of the first two constructor
                            // arguments and is also the dictionary key.
                            ComponentParameter parameter = new ComponentParameter(dimensionName, dimensionName, shortName, initialValue, displayValue);
                            modelParameters.Add(dimensionName, parameter);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
