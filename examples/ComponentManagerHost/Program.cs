/*
 * Drives the Component Manager add-in through an SwApplication object. It connects the add-in,
 * prints the menu items, command groups and tabs the add-in registered, sends each command-line
 * argument to the add-in's OnCommand callback, then disconnects and prints how many menu items,
 * groups and tabs remain. Messages collected in the application's Messages list are printed and
 * cleared after connecting and after each command.
 */
using System;
using System.Linq;
using Melradex.Software.Cad.ComponentManager.SolidWorks;
using SolidWorks.Interop.swconst;
using SolidWorks.StandIn;

namespace ComponentManagerHost
{
    /// <summary>
    /// Does SolidWorks' part for the Component Manager add-in with the SolidWorks stand-in: connects the
    /// add-in, prints the menus, toolbar and tabs it built, runs the named commands through their
    /// callbacks and prints what they show, then disconnects the add-in.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var solidWorks = new SwApplication();
            int cookie = solidWorks.ConnectAddin(new ComponentManagerAddin());
            PrintMessages(solidWorks);
            // The cookie identifies the connected add-in. A value of 0 is taken as a refused load.
            // Any other value keys the command manager and the callbacks below.
            if (cookie == 0)
            {
                Console.WriteLine("The add-in refused to load.");
                return 1;
            }
            foreach (var menu in solidWorks.MenuItems.GroupBy(m => m.DocType))
            {
                // An item is "name@menu"; a separator has no name.
                Console.WriteLine("menu items ({0}): {1}", (swDocumentTypes_e)menu.Key,
                    string.Join(", ", menu.Select(m => m.Item.StartsWith("@") ? "-" + m.Item : m.Item)));
            }
            SwCommandManager manager = solidWorks.CommandManagers[cookie];
            foreach (SwCommandGroup group in manager.Groups)
            {
                // A context-menu group is reported as such even when it has a toolbar. Only the
                // other groups are split into toolbar or menu.
                string kind = group.IsContextMenu ? "context menu" : group.HasToolbar ? "toolbar" : "menu";
                Console.WriteLine("{0} '{1}' ({2}): {3}", kind, group.Name, (swDocTemplateTypes_e)group.ShowInDocumentType,
                    string.Join(", ", group.Items.Select(i => i.Name ?? "-")));
            }
            // Tab boxes hold command ids, so this map turns them into names. Items with id 0 are
            // left out. Ids must be unique or ToDictionary throws, and every id a tab uses must
            // appear here or the lookup throws.
            var names = manager.Groups.SelectMany(g => g.Items).Where(i => i.Id != 0).ToDictionary(i => i.Id, i => i.Name);
            foreach (SwCommandTab tab in manager.Tabs)
            {
                Console.WriteLine("tab '{0}' ({1}): {2}", tab.Name, (swDocumentTypes_e)tab.DocType,
                    string.Join(" | ", tab.Boxes.Select(b => string.Join(", ", b.Commands.Select(c => names[c.Key])))));
            }
            foreach (string command in args)
            {
                Console.WriteLine("> " + command);
                // Each argument becomes the callback text, so "Insert" is sent as
                // "OnCommand(Insert)".
                solidWorks.InvokeCallback(cookie, "OnCommand(" + command + ")");
                PrintMessages(solidWorks);
            }
            solidWorks.DisconnectAddin(cookie);
            // The manager was fetched before disconnecting, so these counts show what the
            // disconnect left in place.
            Console.WriteLine("disconnected; menu items left: {0}, command groups left: {1}, tabs left: {2}",
                solidWorks.MenuItems.Count, manager.Groups.Count, manager.Tabs.Count);
            return 0;
        }

        private static void PrintMessages(SwApplication solidWorks)
        {
            solidWorks.Messages.ForEach(m => Console.WriteLine(m));
            solidWorks.Messages.Clear();
        }
    }
}
