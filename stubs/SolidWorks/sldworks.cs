// Stands in for SolidWorks: the interfaces of SolidWorks.Interop.sldworks that the add-ins call.
// SolidWorks.StandIn.SwApplication implements them in memory.
namespace SolidWorks.Interop.sldworks
{
    /// <summary>The SolidWorks application.</summary>
    public interface ISldWorks
    {
        /// <summary>The active (visible) document, or null.</summary>
        object ActiveDoc { get; }
        /// <summary>The object of the loaded add-in with this CLSID, or null.</summary>
        object GetAddInObject(string clsid);
        /// <summary>Loads an add-in DLL; 0 on success.</summary>
        int LoadAddIn(string fileName);
        bool SetAddinCallbackInfo2(int instance, object addinObject, int cookie);
        ICommandManager GetCommandManager(int cookie);
        /// <summary>The main frame window (a <see cref="Frame"/>).</summary>
        object Frame();
        /// <summary>"major.minor.build"; the major number is the year minus 1992.</summary>
        string RevisionNumber();
        string GetLocalizedMenuName(int menuId);
        /// <summary>Adds "item@menu[@submenu]" to the menus of a document type; returns its position or -1.</summary>
        int AddMenuItem5(int docType, int cookie, string menuItem, int position, string callback, string enableMethod, string hint, string bitmapFile);
        bool RemoveMenu(int docType, string menuItem, string callback);
        AttributeDef DefineAttribute(string name);
        ModelDoc2 OpenDoc6(string fileName, int type, int options, string configuration, ref int errors, ref int warnings);
        /// <summary>Makes documents of this type opened from now on visible or hidden.</summary>
        void DocumentVisible(bool visible, int type);
        object ActivateDoc2(string name, bool silent, ref int errors);
        /// <summary>The open document with this path or title, or null.</summary>
        object GetOpenDocumentByName(string name);
        void CloseDoc(string name);
        /// <summary>Copies a document file and replaces the references of the copy (fromChildren[i] by toChildren[i]); 0 on success.</summary>
        int CopyDocument(string sourceDoc, string destDoc, object fromChildren, object toChildren, int option);
        /// <summary>Writes a preview bitmap of a document's configuration to a .bmp file.</summary>
        bool GetPreviewBitmapFile(string documentPath, string configName, string bitmapFile);
        int SendMsgToUser2(string message, int icon, int buttons);
    }

    public interface SldWorks : ISldWorks { }

    public interface Frame
    {
        long GetHWnd();
    }

    /// <summary>The command manager of one add-in (named so to keep clear of the add-in's own CommandManager).</summary>
    public interface ICommandManager
    {
        /// <summary>Creates (or replaces) the group with this id; errors is 0.</summary>
        CommandGroup CreateCommandGroup2(int userId, string title, string toolTip, string hint, int position, bool ignorePreviousVersion, ref int errors);
        CommandGroup AddContextMenu(int userId, string title);
        bool RemoveCommandGroup2(int userId, bool runtimeOnly);
        CommandTab AddCommandTab(int docType, string name);
        CommandTab GetCommandTab(int docType, string name);
        bool RemoveCommandTab(CommandTab tab);
    }

    /// <summary>A group of commands shown as a menu and/or toolbar (or a context menu).</summary>
    public interface CommandGroup
    {
        string Name { get; }
        bool HasMenu { get; set; }
        bool HasToolbar { get; set; }
        string SmallIconList { get; set; }
        string LargeIconList { get; set; }
        string SmallMainIcon { get; set; }
        string LargeMainIcon { get; set; }
        int ToolbarDockState { get; set; }
        /// <summary>swDocTemplateTypes_e flags the group shows in.</summary>
        int ShowInDocumentType { get; set; }
        /// <summary>swSelectType_e a context menu shows for.</summary>
        int SelectType { get; set; }
        /// <summary>Adds a command (menuTBOption: swCommandItemType_e); returns its index in the group.</summary>
        int AddCommandItem2(string name, int position, string hint, string toolTip, int imageListIndex, string callback, string enableMethod, int userId, int menuTBOption);
        int AddSpacer2(int position, int menuTBOption);
        /// <summary>The command id of an item; valid after Activate.</summary>
        int get_CommandID(int index);
        bool Activate();
    }

    public interface CommandTab
    {
        string Name { get; }
        CommandTabBox AddCommandTabBox();
    }

    public interface CommandTabBox
    {
        /// <summary>Adds commands by id (int[]) with their swCommandTabButtonTextDisplay_e (int[]).</summary>
        bool AddCommands(object commandIds, object textTypes);
    }

    /// <summary>An attribute type; instances of it are stored in documents.</summary>
    public interface AttributeDef
    {
        string GetName();
        bool AddParameter(string name, int type, double defaultValue, int options);
        bool Register();
        /// <summary>Creates an instance on a document (ownerObject null); options 1 hides it in the feature tree. Null if the name is taken or the definition is not registered.</summary>
        Attribute CreateInstance5(ModelDoc2 ownerDoc, object ownerObject, string name, int options, int configurationOption);
    }

    public interface Attribute
    {
        AttributeDef GetDefinition();
        Feature GetFeature();
        /// <summary>The parameter (a <see cref="Parameter"/>) or null.</summary>
        object GetParameter(string name);
        bool Delete(bool recordUndo);
    }

    public interface Parameter
    {
        string GetStringValue();
        bool SetStringValue2(string value, int configurationOption, string configurationName);
    }

    public interface IModelDoc2
    {
        /// <summary>swDocumentTypes_e.</summary>
        int GetType();
        string GetPathName();
        string GetTitle();
        bool Visible { get; set; }
        bool EditRebuild3();
        void Rebuild(int options);
        bool Save3(int options, ref int errors, ref int warnings);
        /// <summary>True when the document has unsaved changes.</summary>
        bool GetSaveFlag();
        void ViewZoomtofit2();
        ModelDocExtension Extension { get; }
        ConfigurationManager ConfigurationManager { get; }
        FeatureManager FeatureManager { get; }
        /// <summary>The <see cref="SelectionMgr"/>.</summary>
        object SelectionManager { get; }
        object FirstFeature();
        int GetUserPreferenceIntegerValue(int preference);
        bool SetUserPreferenceIntegerValue(int preference, int value);
        bool GetUserPreferenceToggle(int preference);
        void SetUserPreferenceToggle(int preference, bool value);
    }

    public interface ModelDoc2 : IModelDoc2 { }

    public interface PartDoc
    {
        bool ReorderFeature(string featureToMove, string moveAfterFeature);
    }

    public interface AssemblyDoc
    {
        /// <summary>object[] of <see cref="Component2"/>: the top-level ones or all.</summary>
        object GetComponents(bool topLevelOnly);
        Component2 AddComponent5(string compName, int configOption, string newConfigName, bool useConfigForPartReferences, string existingConfigName, double x, double y, double z);
        void TranslateComponent();
        /// <summary>The document being edited: this assembly or, in context, a component's model.</summary>
        object GetEditTarget();
        bool IsEditingSelf();
    }

    public interface ModelDocExtension
    {
        /// <summary>0 when the document is up to date.</summary>
        int NeedsRebuild2 { get; }
        /// <summary>True when a later major revision saved the document.</summary>
        bool IsFutureVersion();
        bool StartRecordingUndoObject();
        bool FinishRecordingUndoObject(string name);
    }

    public interface ConfigurationManager
    {
        Configuration ActiveConfiguration { get; }
    }

    public interface Configuration
    {
        string Name { get; }
    }

    public interface FeatureManager
    {
        bool UpdateFeatureTree();
    }

    public interface Feature
    {
        string Name { get; set; }
        string GetTypeName2();
        object GetNextFeature();
        /// <summary>The attribute of an "Attribute" feature, else the feature itself.</summary>
        object GetSpecificFeature2();
        bool IsFrozen();
        object GetFirstDisplayDimension();
        object GetNextDisplayDimension(object displayDimension);
        bool GetUIState(int stateType);
        void SetUIState(int stateType, bool flag);
    }

    public interface DisplayDimension
    {
        Dimension GetDimension2(int index);
    }

    public interface Dimension
    {
        string Name { get; }
        /// <summary>swDimensionParamType_e.</summary>
        int GetType();
        /// <summary>swDimensionDrivenState_e.</summary>
        int DrivenState { get; }
        /// <summary>double[] in SI units (m, rad): the active configuration's value or all configurations' values.</summary>
        object GetSystemValue3(int whichConfigurations, object configNames);
        /// <summary>0 on success; a driven dimension cannot be set.</summary>
        int SetSystemValue3(double value, int whichConfigurations, object configNames);
    }

    /// <summary>A component occurrence in an assembly.</summary>
    public interface Component2
    {
        string GetPathName();
        /// <summary>swComponentSuppressionState_e.</summary>
        int GetSuppression();
        bool IsVirtual { get; }
        /// <summary>The model, or null when suppressed or lightweight.</summary>
        object GetModelDoc2();
        Component2 GetParent();
    }

    /// <summary>The selection of a document; indexes start at 1, mark -1 means any mark.</summary>
    public interface SelectionMgr
    {
        int GetSelectedObjectCount2(int mark);
        /// <summary>swSelectType_e.</summary>
        int GetSelectedObjectType3(int index, int mark);
        object GetSelectedObject6(int index, int mark);
        Component2 GetSelectedObjectsComponent4(int index, int mark);
    }
}
