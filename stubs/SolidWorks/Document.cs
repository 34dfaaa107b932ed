// Stands in for SolidWorks: an in-memory part or assembly document with its configurations, features,
// dimensions, attributes, components, user preferences and selection. DocumentFile.cs reads and writes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace SolidWorks.StandIn
{
    /// <summary>A document of the stand-in application; also its extension, configuration and feature managers and selection.</summary>
    public abstract class SwDocument : ModelDoc2, ModelDocExtension, ConfigurationManager, FeatureManager, SelectionMgr
    {
        /// <summary>Configuration names; the first is the active one.</summary>
        public readonly List<string> Configurations = new List<string>();
        /// <summary>The feature tree, top to bottom.</summary>
        public readonly List<SwFeature> Features = new List<SwFeature>();
        public readonly Dictionary<int, int> Preferences = new Dictionary<int, int>();
        public readonly Dictionary<int, bool> Toggles = new Dictionary<int, bool>();
        /// <summary>The selected objects with their mark and the component they belong to.</summary>
        public readonly List<Tuple<object, int, Component2>> Selection = new List<Tuple<object, int, Component2>>();
        /// <summary>The names of the finished undo records.</summary>
        public readonly List<string> UndoRecords = new List<string>();
        internal readonly SwApplication App;
        /// <summary>Loaded only as the model of a component, not opened by itself.</summary>
        internal bool Reference;
        internal string FullPath;
        /// <summary>The major revision that saved the document; 0: the running one.</summary>
        public int Version;
        bool _dirty, _needsRebuild, _recordingUndo;

        protected SwDocument(SwApplication app, string path)
        {
            App = app;
            FullPath = path;
        }

        public abstract swDocumentTypes_e Type { get; }

        /// <summary>This document and the models of its loaded components, recursively.</summary>
        internal virtual IEnumerable<SwDocument> Tree() { yield return this; }

        internal void Changed(bool needsRebuild = false)
        {
            _dirty = true;
            _needsRebuild |= needsRebuild;
        }

        internal SwFeature AddFeature(string name, string type, bool frozen)
        {
            var feature = new SwFeature(this, name, type, frozen);
            Features.Add(feature);
            return feature;
        }

        public void Select(object item, int mark = 0, Component2 owner = null) { Selection.Add(Tuple.Create(item, mark, owner)); }

        Tuple<object, int, Component2> Selected(int index, int mark)
        {
            return Selection.Where(s => mark == -1 || s.Item2 == mark).ElementAtOrDefault(index - 1);
        }

        #region ModelDoc2

        int IModelDoc2.GetType() { return (int)Type; }
        public string GetPathName() { return FullPath ?? ""; }
        public string GetTitle() { return Path.GetFileName(GetPathName()); }
        public bool Visible { get; set; }
        /// <summary>
        /// Always true in this stub, whereas SolidWorks returns false when the rebuild fails.
        /// </summary>
        public bool EditRebuild3() { Rebuild(0); return true; }
        /// <summary>
        /// The options are ignored and nothing is regenerated; only the need-rebuild flags of this
        /// document and its loaded component models are cleared, whereas SolidWorks rebuilds the
        /// model geometry.
        /// </summary>
        public void Rebuild(int options) { foreach (SwDocument doc in Tree()) doc._needsRebuild = false; }
        public bool GetSaveFlag() { return Tree().Any(d => d._dirty); }
        /// <summary>
        /// Does nothing in this stub, whereas SolidWorks zooms the active view to fit the whole
        /// model.
        /// </summary>
        public void ViewZoomtofit2() { }
        public ModelDocExtension Extension { get { return this; } }
        public ConfigurationManager ConfigurationManager { get { return this; } }
        public FeatureManager FeatureManager { get { return this; } }
        public object SelectionManager { get { return this; } }
        public object FirstFeature() { return Features.FirstOrDefault(); }

        /// <summary>Writes the document; swSaveAsOptions_SaveReferenced also writes the changed models of its components.</summary>
        public bool Save3(int options, ref int errors, ref int warnings)
        {
            errors = warnings = 0;
            IEnumerable<SwDocument> docs = (options & (int)swSaveAsOptions_e.swSaveAsOptions_SaveReferenced) != 0 ? Tree().Distinct() : new[] { this };
            try
            {
                foreach (SwDocument doc in docs.Where(d => d == this || d._dirty).ToList())
                {
                    DocumentFile.Write(doc, doc.FullPath);
                    doc._dirty = false;
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                errors = (int)swFileSaveError_e.swGenericSaveError;
                return false;
            }
        }

        /// <summary>
        /// A preference that was never set gives 0 here, whereas SolidWorks returns the document's
        /// actual setting, which has its own default.
        /// </summary>
        public int GetUserPreferenceIntegerValue(int preference) { int value; return Preferences.TryGetValue(preference, out value) ? value : 0; }
        public bool SetUserPreferenceIntegerValue(int preference, int value) { Preferences[preference] = value; Changed(); return true; }
        public bool GetUserPreferenceToggle(int preference) { bool value; return Toggles.TryGetValue(preference, out value) && value; }
        public void SetUserPreferenceToggle(int preference, bool value) { Toggles[preference] = value; Changed(); }

        #endregion

        #region Extension, managers, selection

        public int NeedsRebuild2 { get { return Tree().Any(d => d._needsRebuild) ? 1 : 0; } }
        public bool IsFutureVersion() { return App != null && Version > App.MajorRevision; }
        public bool StartRecordingUndoObject() { return _recordingUndo = true; }

        public bool FinishRecordingUndoObject(string name)
        {
            if (!_recordingUndo) return false;
            _recordingUndo = false;
            UndoRecords.Add(name);
            return true;
        }

        public Configuration ActiveConfiguration { get { return new SwConfiguration(Configurations[0]); } }
        /// <summary>
        /// Returns true without doing anything, whereas SolidWorks refreshes the FeatureManager
        /// design tree.
        /// </summary>
        public bool UpdateFeatureTree() { return true; }
        public int GetSelectedObjectCount2(int mark) { return Selection.Count(s => mark == -1 || s.Item2 == mark); }

        public int GetSelectedObjectType3(int index, int mark)
        {
            object item = Selected(index, mark)?.Item1;
            // Only components, features and dimensions get a type here, and every feature reads as
            // swSelBODYFEATURES; anything else reads as swSelNOTHING, whereas SolidWorks reports
            // the real type of any selected entity.
            return (int)(item is Component2 ? swSelectType_e.swSelCOMPONENTS : item is Feature ? swSelectType_e.swSelBODYFEATURES
                : item is Dimension ? swSelectType_e.swSelDIMENSIONS : swSelectType_e.swSelNOTHING);
        }

        public object GetSelectedObject6(int index, int mark) { return Selected(index, mark)?.Item1; }

        public Component2 GetSelectedObjectsComponent4(int index, int mark)
        {
            var selected = Selected(index, mark);
            return selected == null ? null : selected.Item3 ?? selected.Item1 as Component2;
        }

        #endregion
    }

    public class SwPart : SwDocument, PartDoc
    {
        public SwPart(SwApplication app, string path) : base(app, path) { }

        public override swDocumentTypes_e Type { get { return swDocumentTypes_e.swDocPART; } }

        /// <summary>Moves a feature to the place after another.</summary>
        public bool ReorderFeature(string featureToMove, string moveAfterFeature)
        {
            SwFeature moved = Features.FirstOrDefault(f => f.Name == featureToMove), after = Features.FirstOrDefault(f => f.Name == moveAfterFeature);
            if (moved == null || after == null || moved == after) return false;
            Features.Remove(moved);
            Features.Insert(Features.IndexOf(after) + 1, moved);
            Changed(true);
            return true;
        }
    }

    public class SwAssembly : SwDocument, AssemblyDoc
    {
        /// <summary>The top-level components.</summary>
        public readonly List<SwComponent> Components = new List<SwComponent>();

        public SwAssembly(SwApplication app, string path) : base(app, path) { }

        public override swDocumentTypes_e Type { get { return swDocumentTypes_e.swDocASSEMBLY; } }

        /// <summary>The document edited in context (a component's model), or null when the assembly edits itself.</summary>
        public ModelDoc2 EditTarget { get; set; }

        internal override IEnumerable<SwDocument> Tree()
        {
            return new SwDocument[] { this }.Concat(Components.Where(c => c.Model != null).SelectMany(c => c.Model.Tree()));
        }

        /// <summary>Adds a top-level component; its model is loaded when the state is a resolved one.</summary>
        public SwComponent Add(string path, swComponentSuppressionState_e state, bool isVirtual)
        {
            bool resolved = state == swComponentSuppressionState_e.swComponentResolved || state == swComponentSuppressionState_e.swComponentFullyResolved
                || state == swComponentSuppressionState_e.swComponentFullyLoaded;
            var component = new SwComponent(null, path, state, isVirtual, resolved && App != null ? App.Reference(path) : null);
            Components.Add(component);
            return component;
        }

        internal static bool SamePath(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        public object GetComponents(bool topLevelOnly)
        {
            IEnumerable<SwComponent> all = Components;
            if (!topLevelOnly) all = Components.SelectMany(c => c.WithChildren());
            return all.Cast<object>().ToArray();
        }

        public Component2 AddComponent5(string compName, int configOption, string newConfigName, bool useConfigForPartReferences, string existingConfigName, double x, double y, double z)
        {
            // The configuration options and the x, y, z position are ignored, whereas SolidWorks
            // places the new component at that point.
            if (!File.Exists(compName) && App.Find(compName) == null) return null;
            Changed(true);
            return Add(Path.GetFullPath(compName), swComponentSuppressionState_e.swComponentFullyResolved, false);
        }

        /// <summary>Interactive placement; the stand-in has no geometry to move.</summary>
        public void TranslateComponent() { }

        public object GetEditTarget() { return EditTarget ?? this; }
        public bool IsEditingSelf() { return EditTarget == null || EditTarget == this; }
    }

    public class SwConfiguration : Configuration
    {
        public SwConfiguration(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>A component occurrence; nested occurrences have the sub-assembly occurrence as parent.</summary>
    public class SwComponent : Component2
    {
        public readonly string Path;
        public readonly swComponentSuppressionState_e State;
        readonly SwComponent _parent;
        List<SwComponent> _children;

        internal SwComponent(SwComponent parent, string path, swComponentSuppressionState_e state, bool isVirtual, SwDocument model)
        {
            _parent = parent;
            Path = path;
            State = state;
            IsVirtual = isVirtual;
            Model = model;
        }

        /// <summary>The loaded model, or null.</summary>
        public SwDocument Model { get; private set; }
        public bool IsVirtual { get; private set; }
        public string GetPathName() { return Path; }
        public int GetSuppression() { return (int)State; }
        public object GetModelDoc2() { return Model; }
        public Component2 GetParent() { return _parent; }

        internal IEnumerable<SwComponent> WithChildren()
        {
            var assembly = Model as SwAssembly;
            if (_children == null)
                _children = assembly == null ? new List<SwComponent>()
                    : assembly.Components.Select(c => new SwComponent(this, c.Path, c.State, c.IsVirtual, c.Model)).ToList();
            return new[] { this }.Concat(_children.SelectMany(c => c.WithChildren()));
        }
    }

    public class SwFeature : Feature
    {
        public readonly SwDocument Document;
        public readonly string Type;
        public readonly bool Frozen;
        public readonly List<SwDimension> Dimensions = new List<SwDimension>();

        internal SwFeature(SwDocument document, string name, string type, bool frozen)
        {
            Document = document;
            Name = name;
            Type = type;
            Frozen = frozen;
        }

        public string Name { get; set; }
        /// <summary>Hidden in the feature tree.</summary>
        public bool Hidden { get; set; }
        /// <summary>The attribute of an "Attribute" feature.</summary>
        public SwAttribute Attribute { get; internal set; }
        public string GetTypeName2() { return Type; }
        public object GetNextFeature() { return Document.Features.ElementAtOrDefault(Document.Features.IndexOf(this) + 1); }
        public object GetSpecificFeature2() { return (object)Attribute ?? this; }
        public bool IsFrozen() { return Frozen; }
        public object GetFirstDisplayDimension() { return Dimensions.FirstOrDefault(); }
        public object GetNextDisplayDimension(object displayDimension) { return Dimensions.ElementAtOrDefault(Dimensions.IndexOf((SwDimension)displayDimension) + 1); }
        /// <summary>
        /// stateType is ignored in this stub, so the flag always means hidden in the feature tree,
        /// whereas SolidWorks reads or sets the UI state that stateType names.
        /// </summary>
        public bool GetUIState(int stateType) { return Hidden; }

        public void SetUIState(int stateType, bool flag)
        {
            Hidden = flag;
            Document.Changed();
        }
    }

    /// <summary>A dimension with one SI value (m, rad or a count) per configuration; also its display dimension.</summary>
    public class SwDimension : Dimension, DisplayDimension
    {
        public readonly SwFeature Feature;
        public readonly swDimensionParamType_e Kind;
        /// <summary>The values in the order of the document's configurations.</summary>
        public readonly List<double> Values;
        /// <summary>A reference dimension: it follows the model and cannot be set.</summary>
        public bool Driven;

        public SwDimension(SwFeature feature, string name, swDimensionParamType_e kind, IEnumerable<double> values)
        {
            Feature = feature;
            Name = name;
            Kind = kind;
            Values = values.ToList();
        }

        public string Name { get; private set; }
        int Dimension.GetType() { return (int)Kind; }
        public int DrivenState { get { return (int)(Driven ? swDimensionDrivenState_e.swDimensionDriven : swDimensionDrivenState_e.swDimensionDriving); } }
        public Dimension GetDimension2(int index) { return this; }

        /// <summary>The indexes of the configurations that an swInConfigurationOpts_e option names.</summary>
        IEnumerable<int> Indexes(int whichConfigurations, object configNames)
        {
            List<string> configurations = Feature.Document.Configurations;
            if (whichConfigurations == (int)swInConfigurationOpts_e.swAllConfiguration) return Enumerable.Range(0, configurations.Count);
            if (whichConfigurations != (int)swInConfigurationOpts_e.swSpecifyConfiguration) return new[] { 0 };
            IEnumerable<string> names = configNames as string[] ?? ((object[])configNames).Cast<string>();
            return names.Select(n => configurations.IndexOf(n)).Where(i => i >= 0);
        }

        public object GetSystemValue3(int whichConfigurations, object configNames)
        {
            return Indexes(whichConfigurations, configNames).Select(i => Values[i]).ToArray();
        }

        public int SetSystemValue3(double value, int whichConfigurations, object configNames)
        {
            if (Driven) return 1;
            foreach (int i in Indexes(whichConfigurations, configNames)) Values[i] = value;
            Feature.Document.Changed(true);
            return 0;
        }
    }

    /// <summary>An attribute type defined by an add-in (or met in a document).</summary>
    public class SwAttributeDef : AttributeDef
    {
        public readonly string Name;
        /// <summary>The parameters with their swParamType_e and default.</summary>
        public readonly List<Tuple<string, int, double>> Parameters = new List<Tuple<string, int, double>>();
        public bool Registered { get; private set; }

        public SwAttributeDef(string name) { Name = name; }

        public string GetName() { return Name; }

        public bool AddParameter(string name, int type, double defaultValue, int options)
        {
            if (Registered || Parameters.Any(p => p.Item1 == name)) return false;
            Parameters.Add(Tuple.Create(name, type, defaultValue));
            return true;
        }

        public bool Register() { return Registered = true; }

        public Attribute CreateInstance5(ModelDoc2 ownerDoc, object ownerObject, string name, int options, int configurationOption)
        {
            var doc = (SwDocument)ownerDoc;
            if (!Registered || doc.Features.Any(f => f.Name == name)) return null;
            var attribute = new SwAttribute(Name, doc.AddFeature(name, "Attribute", false));
            attribute.Feature.Hidden = (options & 1) != 0;
            foreach (var p in Parameters)
                attribute.Parameters.Add(new SwParameter(attribute, p.Item1, (swParamType_e)p.Item2,
                    p.Item2 == (int)swParamType_e.swParamTypeString ? "" : p.Item3.ToString("R", CultureInfo.InvariantCulture)));
            doc.Changed();
            return attribute;
        }
    }

    /// <summary>An attribute instance on a document: the specific object of an "Attribute" feature.</summary>
    public class SwAttribute : Attribute
    {
        public readonly string DefinitionName;
        public readonly SwFeature Feature;
        public readonly List<SwParameter> Parameters = new List<SwParameter>();

        public SwAttribute(string definitionName, SwFeature feature)
        {
            DefinitionName = definitionName;
            Feature = feature;
            feature.Attribute = this;
        }

        public AttributeDef GetDefinition() { return Feature.Document.App.AttributeDefinition(DefinitionName); }
        Feature Attribute.GetFeature() { return Feature; }
        public object GetParameter(string name) { return Parameters.FirstOrDefault(p => p.Name == name); }

        public bool Delete(bool recordUndo)
        {
            // recordUndo is ignored and no undo record is made, whereas SolidWorks lets the
            // deletion be undone when it is true.
            if (!Feature.Document.Features.Remove(Feature)) return false;
            Feature.Document.Changed();
            return true;
        }
    }

    /// <summary>A parameter of an attribute; numbers are held as invariant text.</summary>
    public class SwParameter : Parameter
    {
        readonly SwAttribute _attribute;
        public readonly string Name;
        public readonly swParamType_e Type;

        public SwParameter(SwAttribute attribute, string name, swParamType_e type, string value)
        {
            _attribute = attribute;
            Name = name;
            Type = type;
            Value = value;
        }

        public string Value { get; private set; }
        public string GetStringValue() { return Value; }

        public bool SetStringValue2(string value, int configurationOption, string configurationName)
        {
            Value = value ?? "";
            _attribute.Feature.Document.Changed();
            return true;
        }
    }
}
