/*
 * Takes six command-line values and starts the sheet-metal data editor's Bootstrapper with an
 * assembly resolver hooked in. It then fetches ISheetMetalInterface from the service locator and
 * prints each list it offers for the given material, thickness and machine. It also prints the
 * best production radius formulas for the given angle and radius with their deviation, and the
 * result of a Z-shortening lookup. Numbers are read and written in the invariant culture, so "1.5"
 * means the same on every machine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Interface;

namespace InterfaceHost
{
    /// <summary>
    /// Does the CAD add-in's part for the Interface: resolves its references, starts it and asks
    /// the sheet-metal data for one bend.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // All six arguments are required; with fewer, the program returns exit code 2 before
            // anything is loaded.
            if (args.Length < 6)
            {
                Console.WriteLine("usage: InterfaceHost <material> <thickness> <machine> <inclusive angle> <target radius> <offset>");
                return 2;
            }
            string material = args[0], machine = args[2];
            double thickness = Number(args[1]), angle = Number(args[3]), radius = Number(args[4]), offset = Number(args[5]);
            // The handler is built from the assembly that holds Bootstrapper, and its resolver is
            // subscribed before Run, so that assembly loads during Run can reach it. The handler
            // is disposed when the block ends, including on the early return.
            using (var handler = new CCliInitializationHandler(typeof(Bootstrapper).Assembly))
            {
                AppDomain.CurrentDomain.AssemblyResolve += handler.AssemblyResolveEventHandler;
                // An assembly or file that cannot be found during Run ends the program with its
                // message and exit code 1. Other exceptions are not caught here.
                try
                {
                    new Bootstrapper().Run();
                }
                catch (FileNotFoundException ex)
                {
                    Console.WriteLine(ex.Message);
                    return 1;
                }

                // This lookup works only after Run, because the bootstrapper sets the service
                // locator provider while configuring its container.
                var data = ServiceLocator.Current.GetInstance<ISheetMetalInterface>();
                const UnitSystemFlags all = UnitSystemFlags.All;
                Print("materials", data.GetMaterials(null).Select(item => item.Name));
                Print("thicknesses", data.GetThicknessList(material, null, null, null, null, all).Select(Text));
                Print("sheets", data.GetSheets(material, thickness, null, null, null, null, all).Select(item => item.Name));
                Print("machines", data.GetMachines(material, thickness, null, null, null, null, all).Select(item => item.Name));
                Print("tool group pairs", data.GetToolGroupPairs(material, thickness, null, null, null, null, all).Select(item => item.ToolDieGroup.Name + "/" + item.ToolPistonGroup.Name));
                Print("K formulas", data.GetKFormulas(material, machine, all).Select(item => item.KFactor));
                Print("production radius formulas", data.GetProductionRadiusFormulas(material, machine, all).Select(item => item.ProductionRadius));
                Print("shortening formulas", data.GetShorteningFormulas(material, machine, all).Select(item => item.Shortening));
                Print("Z-shortening formulas", data.GetZShorteningFormulas(material, machine, all).Select(item => item.ZShortening));
                double deviation, zShortening;
                string sheet;
                // The out deviation is set when the call returns, so it is printed on the next
                // line after the formulas.
                Print("best production radius formulas", data.GetBestProductionRadiusFormulas(material, thickness, angle, radius, null, all, out deviation).Select(item => item.ProductionRadius));
                Console.WriteLine("radius deviation: " + Text(deviation));
                // In the not-found branch, the out values zShortening and sheet are not read.
                Console.WriteLine(data.TryGetZShortening(material, machine, thickness, 0.01, null, null, null, offset, all, out zShortening, out sheet)
                    ? "Z-shortening: " + Text(zShortening) + " (sheet " + sheet + ")"
                    : "Z-shortening: not found");
                return 0;
            }
        }

        private static void Print(string label, IEnumerable<string> items)
        {
            Console.WriteLine(label + ": " + string.Join(", ", items));
        }

        private static double Number(string text)
        {
            // Text that is not a number, such as "abc", throws FormatException, and Main does not
            // catch it.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string Text(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
