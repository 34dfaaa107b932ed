/*
 * Turns a list of command definitions into one SolidWorks command group, shown as a menu, a
 * context menu or a toolbar according to the CreateGroup override. Commands and separators are
 * appended in order; Create then builds the group, writes its main bitmaps and icon strips to
 * files under the temporary folder, and adds one item per entry. The item index returned for each
 * command is kept so CommandId can ask the group for that command's id later. SetResourceBitmaps
 * must come before Create for any bitmap to be written.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// Commands shown together in SolidWorks as a menu, a context menu or a toolbar, with bitmaps
    /// from embedded resources of the add-in.
    /// </summary>
    public abstract class UserInterfaceCommandGroup
    {
        #region Private Fields

        /// <summary>
        /// Pixel height, and width per icon, of the small and large icon strips.
        /// </summary>
        private const int SmallSize = 16;
        private const int LargeSize = 24;

        private readonly UserInterfaceManager _manager;
        private readonly swDocTemplateTypes_e _documentTemplates;
        /// <summary>
        /// In display order, separators included; a definition added twice gets two items.
        /// </summary>
        private readonly List<CommandDefinition> _commands = new List<CommandDefinition>();
        /// <summary>The index of each command in the SolidWorks command group.</summary>
        private readonly Dictionary<CommandDefinition, int> _items = new Dictionary<CommandDefinition, int>();
        private string _smallResource;
        private string _largeResource;
        /// <summary>
        /// Set only by SetResourceBitmaps; while null, Create writes no bitmaps.
        /// </summary>
        private Assembly _assembly;

        #endregion

        #region Constructor

        internal UserInterfaceCommandGroup(UserInterfaceManager manager, string title, string description, string shortDescription, swDocTemplateTypes_e documentTemplates)
        {
            _manager = manager;
            Title = title;
            Description = description;
            ShortDescription = shortDescription;
            _documentTemplates = documentTemplates;
        }

        #endregion

        #region Public Members

        public string Title { get; private set; }
        public string Description { get; private set; }
        public string ShortDescription { get; private set; }

        /// <summary>
        /// Sets the embedded bitmap resources of the group; the bitmaps of its commands are taken from
        /// the same assembly.
        /// </summary>
        public void SetResourceBitmaps(string smallResource, string largeResource, Assembly assembly)
        {
            _smallResource = smallResource;
            _largeResource = largeResource;
            _assembly = assembly;
        }

        /// <summary>Appends a command or a separator.</summary>
        public void AddCommand(CommandDefinition command)
        {
            _commands.Add(command);
        }

        #endregion

        #region Internal Members

        /// <summary>Id of the group in SolidWorks.</summary>
        internal int UserId { get; set; }

        /// <summary>Creates the SolidWorks command group; a menu unless overridden.</summary>
        internal virtual CommandGroup CreateGroup(ICommandManager commandManager)
        {
            int errors = 0;
            // The short description goes in as the tooltip and the description as the hint.
            CommandGroup group = commandManager.CreateCommandGroup2(UserId, Title, ShortDescription, Description, -1, true, ref errors);
            group.HasMenu = true;
            group.HasToolbar = false;
            return group;
        }

        /// <summary>Builds the group with its bitmaps and commands in SolidWorks.</summary>
        internal void Create(ICommandManager commandManager)
        {
            CommandGroup group = CreateGroup(commandManager);
            group.ShowInDocumentType = (int)_documentTemplates;
            // Separators have no icon, so icon indices count only real commands: for [A,
            // Separator, B], A gets 0 and B gets 1, and each strip holds two icons.
            List<CommandDefinition> commands = _commands.Where(c => !(c is SeparatorCommandDefinition)).ToList();
            if (_assembly != null)
            {
                // SaveResource gives null when the name is null or not found, leaving that main
                // icon unset.
                group.SmallMainIcon = SaveResource(_smallResource, "Small.bmp");
                group.LargeMainIcon = SaveResource(_largeResource, "Large.bmp");
                group.SmallIconList = SaveIconList(commands.Select(c => c.SmallBitmapResource).ToList(), SmallSize, "SmallIcons.bmp");
                group.LargeIconList = SaveIconList(commands.Select(c => c.LargeBitmapResource).ToList(), LargeSize, "LargeIcons.bmp");
            }
            // Read after CreateGroup, so the toolbar override yields toolbar items and the menu
            // groups yield menu items.
            int itemType = (int)(group.HasToolbar ? swCommandItemType_e.swToolbarItem : swCommandItemType_e.swMenuItem);
            foreach (CommandDefinition command in _commands)
            {
                if (command is SeparatorCommandDefinition)
                {
                    group.AddSpacer2(-1, itemType);
                }
                else
                {
                    // Position among non-separators, used both as image-list index and as the
                    // item's user id; a definition added twice finds its first position, and its
                    // later item replaces the earlier one in _items.
                    int index = commands.IndexOf(command);
                    // The run and enable callbacks are the manager's Callback texts for the
                    // add-in's OnCommand and OnCommandEnable methods.
                    _items[command] = group.AddCommandItem2(command.DisplayName, -1, command.Description, command.ShortDescription, index, _manager.Callback("OnCommand", command), _manager.Callback("OnCommandEnable", command), index, itemType);
                }
            }
            group.Activate();
            // Group is set only here, after activation, so CommandId needs Create to have run.
            Group = group;
        }

        /// <summary>The SolidWorks command id of a command of the group.</summary>
        internal int CommandId(CommandDefinition command)
        {
            // Throws KeyNotFoundException for a separator or a definition not in the group.
            return Group.get_CommandID(_items[command]);
        }

        private CommandGroup Group { get; set; }

        #endregion

        #region Bitmaps

        /// <summary>Writes a resource to a file; null when there is no such resource.</summary>
        private string SaveResource(string resource, string fileName)
        {
            // A using on null is allowed; the stream is null when no name was given or the
            // assembly has no resource of that name.
            using (Stream stream = resource == null ? null : _assembly.GetManifestResourceStream(resource))
            {
                if (stream == null)
                {
                    return null;
                }
                string path = BitmapPath(fileName);
                using (FileStream file = File.Create(path))
                {
                    // The resource bytes are copied unchanged, overwriting any earlier file at
                    // that path.
                    stream.CopyTo(file);
                }
                return path;
            }
        }

        /// <summary>Writes the bitmaps side by side, each size by size, into a file; a missing one stays blank.</summary>
        private string SaveIconList(List<string> resources, int size, string fileName)
        {
            // At least one slot wide, since a zero-width Bitmap throws; three commands at the
            // large size give a 72 by 24 strip.
            using (Bitmap strip = new Bitmap(System.Math.Max(1, resources.Count) * size, size))
            {
                using (Graphics graphics = Graphics.FromImage(strip))
                {
                    for (int index = 0; index < resources.Count; index++)
                    {
                        using (Stream stream = resources[index] == null ? null : _assembly.GetManifestResourceStream(resources[index]))
                        {
                            if (stream != null)
                            {
                                using (Image image = Image.FromStream(stream))
                                {
                                    // Each image is scaled into its slot; slot 2 of the small
                                    // strip starts at x 32.
                                    graphics.DrawImage(image, index * size, 0, size, size);
                                }
                            }
                        }
                    }
                }
                string path = BitmapPath(fileName);
                // Saved as BMP whatever format the embedded resources had.
                strip.Save(path, ImageFormat.Bmp);
                return path;
            }
        }

        /// <summary>A file of this group in the add-in's folder under the temporary folder.</summary>
        private string BitmapPath(string fileName)
        {
            // Directory named after the assembly; CreateDirectory does nothing when it exists.
            string folder = Path.Combine(Path.GetTempPath(), _assembly.GetName().Name);
            Directory.CreateDirectory(folder);
            // For UserId 3 and SmallIcons.bmp this gives Group3SmallIcons.bmp; groups sharing a
            // UserId write to the same files.
            return Path.Combine(folder, "Group" + UserId + fileName);
        }

        #endregion
    }

    /// <summary>A menu of the add-in.</summary>
    public class UserInterfaceMenu : UserInterfaceCommandGroup
    {
        internal UserInterfaceMenu(UserInterfaceManager manager, string title, string description, string shortDescription, swDocTemplateTypes_e documentTemplates)
            : base(manager, title, description, shortDescription, documentTemplates)
        {
        }
    }

    /// <summary>A context menu shown when objects of a type are selected.</summary>
    public class UserInterfaceContextMenu : UserInterfaceCommandGroup
    {
        /// <summary>
        /// Which kind of selected object the context menu appears for.
        /// </summary>
        private readonly swSelectType_e _selectType;

        internal UserInterfaceContextMenu(UserInterfaceManager manager, string title, string description, string shortDescription, swDocTemplateTypes_e documentTemplates, swSelectType_e selectType)
            : base(manager, title, description, shortDescription, documentTemplates)
        {
            _selectType = selectType;
        }

        internal override CommandGroup CreateGroup(ICommandManager commandManager)
        {
            // Only id and title are passed, so the descriptions never reach SolidWorks; document
            // types and items are still applied by Create.
            CommandGroup group = commandManager.AddContextMenu(UserId, Title);
            group.SelectType = (int)_selectType;
            group.HasMenu = true;
            return group;
        }
    }

    /// <summary>A toolbar of the add-in, shown in parts and assemblies.</summary>
    public class UserInterfaceToolbar : UserInterfaceCommandGroup
    {
        /// <summary>
        /// Document types are fixed to parts and assemblies, so drawings never show this toolbar.
        /// </summary>
        internal UserInterfaceToolbar(UserInterfaceManager manager, string title, string description, string shortDescription)
            : base(manager, title, description, shortDescription, swDocTemplateTypes_e.swDocTemplateTypePART | swDocTemplateTypes_e.swDocTemplateTypeASSEMBLY)
        {
        }

        /// <summary>
        /// Read when Create calls CreateGroup, so set it before Create.
        /// </summary>
        public swToolbarDockStatePosition_e DockingState { get; set; }

        internal override CommandGroup CreateGroup(ICommandManager commandManager)
        {
            // Starts from the menu group and turns it into a toolbar only, which makes Create add
            // toolbar items.
            CommandGroup group = base.CreateGroup(commandManager);
            group.HasMenu = false;
            group.HasToolbar = true;
            group.ToolbarDockState = (int)DockingState;
            return group;
        }
    }
}
