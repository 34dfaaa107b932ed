// Stands in for SolidWorks: the command manager of an add-in, which records its command groups, context menus
// and command tabs with their items, ids and callbacks.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.StandIn
{
    public class SwCommandManager : ICommandManager
    {
        readonly SwApplication _app;
        public readonly int Cookie;
        public readonly List<SwCommandGroup> Groups = new List<SwCommandGroup>();
        public readonly List<SwCommandTab> Tabs = new List<SwCommandTab>();

        internal SwCommandManager(SwApplication app, int cookie)
        {
            _app = app;
            Cookie = cookie;
        }

        public CommandGroup CreateCommandGroup2(int userId, string title, string toolTip, string hint, int position, bool ignorePreviousVersion, ref int errors)
        {
            errors = 0;
            RemoveCommandGroup2(userId, true);
            var group = new SwCommandGroup(_app, userId, title) { ToolTip = toolTip, Hint = hint, Position = position };
            Groups.Add(group);
            return group;
        }

        public CommandGroup AddContextMenu(int userId, string title)
        {
            int errors = 0;
            var group = (SwCommandGroup)CreateCommandGroup2(userId, title, title, title, -1, true, ref errors);
            group.IsContextMenu = true;
            return group;
        }

        /// <summary>
        /// runtimeOnly is ignored, and matching groups are only dropped from this list; in
        /// SolidWorks, false also removes the group's stored registry data, not just its runtime
        /// data.
        /// </summary>
        public bool RemoveCommandGroup2(int userId, bool runtimeOnly) { return Groups.RemoveAll(g => g.UserId == userId) > 0; }

        /// <summary>A new tab, or null when the document type has a tab of this name.</summary>
        public CommandTab AddCommandTab(int docType, string name)
        {
            if (GetCommandTab(docType, name) != null) return null;
            var tab = new SwCommandTab { DocType = docType, Name = name };
            Tabs.Add(tab);
            return tab;
        }

        public CommandTab GetCommandTab(int docType, string name) { return Tabs.FirstOrDefault(t => t.DocType == docType && t.Name == name); }
        public bool RemoveCommandTab(CommandTab tab) { return Tabs.Remove(tab as SwCommandTab); }
    }

    /// <summary>A command, or a spacer when Name is null.</summary>
    public class SwCommandItem
    {
        /// <summary>The command id, given on activation (0 before).</summary>
        public int Id;
        public int Position, ImageListIndex, UserId, MenuTBOption;
        public string Name, Hint, ToolTip, Callback, EnableMethod;
    }

    public class SwCommandGroup : CommandGroup
    {
        readonly SwApplication _app;
        public readonly int UserId;
        public readonly List<SwCommandItem> Items = new List<SwCommandItem>();
        public string ToolTip, Hint;
        public int Position;
        public bool IsContextMenu, IsActive;

        internal SwCommandGroup(SwApplication app, int userId, string name)
        {
            _app = app;
            UserId = userId;
            Name = name;
        }

        public string Name { get; private set; }
        public bool HasMenu { get; set; }
        public bool HasToolbar { get; set; }
        public string SmallIconList { get; set; }
        public string LargeIconList { get; set; }
        public string SmallMainIcon { get; set; }
        public string LargeMainIcon { get; set; }
        public int ToolbarDockState { get; set; }
        public int ShowInDocumentType { get; set; }
        public int SelectType { get; set; }

        public int AddCommandItem2(string name, int position, string hint, string toolTip, int imageListIndex, string callback, string enableMethod, int userId, int menuTBOption)
        {
            Items.Add(new SwCommandItem { Name = name, Position = position, Hint = hint, ToolTip = toolTip, ImageListIndex = imageListIndex, Callback = callback, EnableMethod = enableMethod, UserId = userId, MenuTBOption = menuTBOption });
            return Items.Count - 1;
        }

        public int AddSpacer2(int position, int menuTBOption)
        {
            Items.Add(new SwCommandItem { Position = position, MenuTBOption = menuTBOption });
            return Items.Count - 1;
        }

        public int get_CommandID(int index) { return Items[index].Id; }

        public bool Activate()
        {
            foreach (SwCommandItem item in Items.Where(i => i.Name != null && i.Id == 0)) item.Id = _app.NextCommandId();
            return IsActive = true;
        }
    }

    public class SwCommandTab : CommandTab
    {
        public int DocType;
        public string Name { get; internal set; }
        public readonly List<SwCommandTabBox> Boxes = new List<SwCommandTabBox>();

        public CommandTabBox AddCommandTabBox()
        {
            var box = new SwCommandTabBox();
            Boxes.Add(box);
            return box;
        }
    }

    public class SwCommandTabBox : CommandTabBox
    {
        /// <summary>The command ids with their swCommandTabButtonTextDisplay_e.</summary>
        public readonly List<KeyValuePair<int, int>> Commands = new List<KeyValuePair<int, int>>();

        public bool AddCommands(object commandIds, object textTypes)
        {
            int[] ids = ((IEnumerable)commandIds).Cast<object>().Select(System.Convert.ToInt32).ToArray();
            int[] texts = ((IEnumerable)textTypes).Cast<object>().Select(System.Convert.ToInt32).ToArray();
            if (ids.Length != texts.Length) return false;
            Commands.AddRange(ids.Select((id, i) => new KeyValuePair<int, int>(id, texts[i])));
            return true;
        }
    }
}
