using System;
using Melradex.Software.Shared.Tools.Update;

namespace UpdaterExample
{
    /// <summary>
    /// Loads an update configuration and runs the updater once. Files of a new version are
    /// activated in the program's folder, by the console updater in the current directory.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: UpdaterExample <update config .xml> [--console] [<current version a.b.c.d>]");
                return 2;
            }
            bool console = Array.IndexOf(args, "--console") > 0;
            string version = args.Length > 1 && args[args.Length - 1] != "--console" ? args[args.Length - 1] : null;
            bool updated;
            if (console)
            {
                updated = new UpdaterConsole(args[0]).Update();
            }
            else
            {
                Updater updater = new Updater(args[0]);
                updater.LogMessage += (s, e) => Console.WriteLine(e.Msg);
                updated = version == null ? updater.Update() : updater.Update(version);
            }
            Console.WriteLine(updated ? "Updated: restart the program." : "Not updated.");
            return 0;
        }
    }
}
