// Stands in for SQL Server: the console program that runs the TDS stand-in on a table folder.
using System;
using System.Threading;

namespace SqlServer.StandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("Usage: TdsServer <table folder> [port]");
                return 1;
            }

            using (var server = new TdsServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
            {
                Console.WriteLine("Listening on 127.0.0.1,{0}; Ctrl+C stops.", server.Port);
                Thread.Sleep(Timeout.Infinite);
            }

            return 0;
        }
    }
}
