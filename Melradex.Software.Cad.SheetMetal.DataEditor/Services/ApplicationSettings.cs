/*
 * Maps each IApplicationSettings member onto a value of Settings.Default and keeps no state of its
 * own, so every get reads the current setting. Unit and unit-system values are stored as text: a
 * setter writes value.ToString(), and the getter turns that text back into a value with Create or
 * Enum.Parse.
 */
using System;
using System.IO;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Properties;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Services
{
    /// <summary>
    /// The display settings, kept in the user's settings of the program: each change is saved at
    /// once. The help paths are settings of the program; a relative help folder lies in the
    /// program's folder.
    /// </summary>
    public class ApplicationSettings : IApplicationSettings
    {
        public string HelpFolderPath
        {
            // Path.Combine returns the second part unchanged when it is rooted, so an absolute
            // setting is used as given, while a relative one such as "Help" becomes the program
            // folder plus "Help".
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.Default.HelpFolderPath); }
        }

        public string HelpTopicFolder
        {
            get { return Settings.Default.HelpTopicFolder; }
        }

        public string HelpTopicExtension
        {
            get { return Settings.Default.HelpTopicExtension; }
        }

        public int AngleNumberOfDecimalPlaces
        {
            get { return Settings.Default.AngleNumberOfDecimalPlaces; }
            set { Settings.Default.AngleNumberOfDecimalPlaces = value; Settings.Default.Save(); }
        }

        public int LengthNumberOfDecimalPlaces
        {
            get { return Settings.Default.LengthNumberOfDecimalPlaces; }
            set { Settings.Default.LengthNumberOfDecimalPlaces = value; Settings.Default.Save(); }
        }

        public AnglePhysicalUnit AngleUnit
        {
            get { return AnglePhysicalUnit.Create(Settings.Default.AngleUnit); }
            // The stored text is what AngleUnit's getter hands to AnglePhysicalUnit.Create, so
            // ToString and Create have to stay in step; the same holds for LengthUnit.
            set { Settings.Default.AngleUnit = value.ToString(); Settings.Default.Save(); }
        }

        public LengthPhysicalUnit LengthUnit
        {
            get { return LengthPhysicalUnit.Create(Settings.Default.LengthUnit); }
            set { Settings.Default.LengthUnit = value.ToString(); Settings.Default.Save(); }
        }

        public UnitSystemFlags UnitSystemType
        {
            // Enum.Parse throws on stored text that names no UnitSystemFlags member; a combination
            // that ToString wrote as "A, B" parses back to the same flags.
            get { return (UnitSystemFlags)Enum.Parse(typeof(UnitSystemFlags), Settings.Default.UnitSystemType); }
            set { Settings.Default.UnitSystemType = value.ToString(); Settings.Default.Save(); }
        }
    }
}
