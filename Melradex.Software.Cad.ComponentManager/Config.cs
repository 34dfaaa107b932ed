using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Melradex.Software.Shared.Tools.Configuration;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Settings of the Component Manager, read from Config.xml under <see cref="MelradexConfigSettings.ConfigBasePath"/>.
    /// </summary>
    public class Config : MelradexConfig<Config>
    {
        /// <summary>
        /// Catalogue folder as written in the file; a relative one lies under the configuration folder.
        /// </summary>
        [XmlElement("LibraryPath")]
        public string LibraryFolder { get; set; }

        /// <summary>
        /// Culture name as written in the file; empty for the culture of the system.
        /// </summary>
        [XmlElement("UserCulture")]
        public string CultureName { get; set; }

        /// <summary>
        /// Catalogue folder of the component definitions.
        /// </summary>
        [XmlIgnore]
        public DirectoryInfo LibraryPath
        {
            get { return new DirectoryInfo(Path.Combine(MelradexConfigSettings.ConfigBasePath, LibraryFolder ?? string.Empty)); }
        }

        /// <summary>
        /// Culture of the user interface.
        /// </summary>
        [XmlIgnore]
        public CultureInfo UserCulture
        {
            get { return string.IsNullOrEmpty(CultureName) ? CultureInfo.CurrentUICulture : new CultureInfo(CultureName); }
        }

        /// <summary>
        /// Without a file: the catalogue in "Library" under the configuration folder, the system's culture.
        /// </summary>
        public override Config Default
        {
            get { return new Config { LibraryFolder = "Library", CultureName = string.Empty }; }
        }
    }
}
