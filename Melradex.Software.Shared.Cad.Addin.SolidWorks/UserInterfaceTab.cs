using System;
using System.Collections.Generic;
using System.Linq;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// A command tab of a document type, made of boxes of toolbar commands.
    /// </summary>
    public class UserInterfaceTab
    {
        private readonly List<UserInterfaceTabBox> _boxes = new List<UserInterfaceTabBox>();
        private CommandTab _tab;

        internal UserInterfaceTab(string name, string title, swDocumentTypes_e documentType)
        {
            Name = name;
            Title = title;
            DocumentType = documentType;
        }

        /// <summary>Name identifying the tab.</summary>
        public string Name { get; private set; }

        /// <summary>Text shown on the tab.</summary>
        public string Title { get; private set; }

        public swDocumentTypes_e DocumentType { get; private set; }

        public UserInterfaceTabBox AddTabBox()
        {
            UserInterfaceTabBox box = new UserInterfaceTabBox();
            _boxes.Add(box);
            return box;
        }

        /// <summary>Builds the tab, replacing one left with the same title.</summary>
        internal void Create(ICommandManager commandManager)
        {
            CommandTab previous = commandManager.GetCommandTab((int)DocumentType, Title);
            if (previous != null)
            {
                commandManager.RemoveCommandTab(previous);
            }
            _tab = commandManager.AddCommandTab((int)DocumentType, Title);
            foreach (UserInterfaceTabBox box in _boxes)
            {
                box.Create(_tab.AddCommandTabBox());
            }
        }

        internal void Remove(ICommandManager commandManager)
        {
            if (_tab != null)
            {
                commandManager.RemoveCommandTab(_tab);
                _tab = null;
            }
        }
    }

    /// <summary>
    /// A box of a command tab; it shows commands of a toolbar.
    /// </summary>
    public class UserInterfaceTabBox
    {
        private readonly List<Tuple<UserInterfaceToolbar, CommandDefinition, swCommandTabButtonTextDisplay_e>> _items =
            new List<Tuple<UserInterfaceToolbar, CommandDefinition, swCommandTabButtonTextDisplay_e>>();

        internal UserInterfaceTabBox()
        {
        }

        /// <summary>Adds a command of a toolbar.</summary>
        public void AddCommandItem(UserInterfaceToolbar toolbar, CommandDefinition command, swCommandTabButtonTextDisplay_e textDisplay)
        {
            _items.Add(Tuple.Create(toolbar, command, textDisplay));
        }

        internal void Create(CommandTabBox box)
        {
            box.AddCommands(_items.Select(i => i.Item1.CommandId(i.Item2)).ToArray(), _items.Select(i => (int)i.Item3).ToArray());
        }
    }
}
