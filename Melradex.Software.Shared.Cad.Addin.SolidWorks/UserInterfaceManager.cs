using System;
using System.Collections.Generic;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// Collects the menus, context menus, toolbars and tabs an add-in defines, builds them in
    /// SolidWorks and removes them again.
    /// </summary>
    public class UserInterfaceManager
    {
        #region Private Fields

        private readonly SolidWorksAddin _addin;
        private readonly int _cookie;
        private readonly List<UserInterfaceCommandGroup> _groups = new List<UserInterfaceCommandGroup>();
        private readonly List<UserInterfaceTab> _tabs = new List<UserInterfaceTab>();
        /// <summary>The menu items added: document type, item and callback.</summary>
        private readonly List<Tuple<int, string, string>> _menuItems = new List<Tuple<int, string, string>>();

        #endregion

        #region Constructor

        internal UserInterfaceManager(SolidWorksAddin addin, int cookie)
        {
            _addin = addin;
            _cookie = cookie;
        }

        #endregion

        #region Public Members

        public CommandManager CommandManager
        {
            get { return _addin.CommandManager; }
        }

        /// <summary>The name of a SolidWorks menu, to add items to with <see cref="AddMenuItem"/>.</summary>
        public string GetSolidWorksMenu(swMenuIdentifiers_e menu)
        {
            return _addin.SolidWorks.GetLocalizedMenuName((int)menu);
        }

        /// <summary>Adds a command (or a separator) to a SolidWorks menu of a document type; position -1 appends it.</summary>
        public void AddMenuItem(CommandDefinition command, swDocumentTypes_e documentType, string menu, int position)
        {
            bool separator = command is SeparatorCommandDefinition;
            string item = (separator ? "" : command.DisplayName) + "@" + menu;
            string callback = separator ? "" : Callback("OnCommand", command);
            _addin.SolidWorks.AddMenuItem5((int)documentType, _cookie, item, position, callback, separator ? "" : Callback("OnCommandEnable", command), command.Description, "");
            _menuItems.Add(Tuple.Create((int)documentType, item, callback));
        }

        /// <summary>Adds the add-in's menu shown without a document.</summary>
        public UserInterfaceMenu AddDefaultNoDocumentMenu(string title, string description, string shortDescription)
        {
            return Add(new UserInterfaceMenu(this, title, description, shortDescription, swDocTemplateTypes_e.swDocTemplateTypeNONE));
        }

        /// <summary>Adds the add-in's menu shown in parts.</summary>
        public UserInterfaceMenu AddDefaultPartMenu(string title, string description, string shortDescription)
        {
            return Add(new UserInterfaceMenu(this, title, description, shortDescription, swDocTemplateTypes_e.swDocTemplateTypePART));
        }

        /// <summary>Adds the add-in's menu shown in assemblies.</summary>
        public UserInterfaceMenu AddDefaultAssemblyMenu(string title, string description, string shortDescription)
        {
            return Add(new UserInterfaceMenu(this, title, description, shortDescription, swDocTemplateTypes_e.swDocTemplateTypeASSEMBLY));
        }

        /// <summary>Adds a context menu shown for a selection type in the given documents.</summary>
        /// <param name="customNames">Reserved; not used.</param>
        public UserInterfaceContextMenu AddContextMenu(string title, string description, string shortDescription, swDocTemplateTypes_e documentTemplates, swSelectType_e selectType, string customNames)
        {
            return Add(new UserInterfaceContextMenu(this, title, description, shortDescription, documentTemplates, selectType));
        }

        /// <summary>Adds a toolbar shown in parts and assemblies.</summary>
        public UserInterfaceToolbar AddToolbar(string title, string description, string shortDescription)
        {
            return Add(new UserInterfaceToolbar(this, title, description, shortDescription));
        }

        /// <summary>Adds a command tab of a document type.</summary>
        public UserInterfaceTab AddTab(string name, string title, swDocumentTypes_e documentType)
        {
            UserInterfaceTab tab = new UserInterfaceTab(name, title, documentType);
            _tabs.Add(tab);
            return tab;
        }

        #endregion

        #region Internal Methods

        internal string Callback(string method, CommandDefinition command)
        {
            return method + "(" + command.Name + ")";
        }

        /// <summary>Builds the command groups, then the tabs referring to their commands.</summary>
        internal void Create()
        {
            ICommandManager commandManager = _addin.SolidWorks.GetCommandManager(_cookie);
            foreach (UserInterfaceCommandGroup group in _groups)
            {
                group.Create(commandManager);
            }
            foreach (UserInterfaceTab tab in _tabs)
            {
                tab.Create(commandManager);
            }
        }

        /// <summary>Removes everything built.</summary>
        internal void Remove()
        {
            ICommandManager commandManager = _addin.SolidWorks.GetCommandManager(_cookie);
            foreach (UserInterfaceTab tab in _tabs)
            {
                tab.Remove(commandManager);
            }
            foreach (UserInterfaceCommandGroup group in _groups)
            {
                commandManager.RemoveCommandGroup2(group.UserId, true);
            }
            foreach (Tuple<int, string, string> item in _menuItems)
            {
                _addin.SolidWorks.RemoveMenu(item.Item1, item.Item2, item.Item3);
            }
        }

        #endregion

        #region Private Methods

        private T Add<T>(T group) where T : UserInterfaceCommandGroup
        {
            _groups.Add(group);
            group.UserId = _groups.Count;
            return group;
        }

        #endregion
    }
}
