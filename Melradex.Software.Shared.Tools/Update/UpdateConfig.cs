/*
 * Holds the settings that Updater reads. These cover where the archives are published, the local
 * download and backup folders, the archive password, and switches for when the dialog appears, UNC
 * paths and version-based comparison. It derives from MelradexConfig<UpdateConfig>, whose Load is
 * what Updater calls to fill it.
 */
using System.Xml.Serialization;
using Melradex.Software.Shared.Tools.Configuration;

namespace Melradex.Software.Shared.Tools.Update
{
    public class UpdateConfig : MelradexConfig<UpdateConfig>
    {
        private string distHost;
        private string downloadDir;
        private string oldVersionDir;
        private string zipPassword;
        private string productName;
        private bool enabled;
        /// <summary>
        /// When this is true, Updater builds backslash share paths from DistHost instead of
        /// slash-joined URLs.
        /// </summary>
        private bool uncUrl;
        /// <summary>
        /// When this is true, the update dialog opens only after a newer version is found.
        /// </summary>
        private bool updateDialogOnlyWhenUpdating = false;
        /// <summary>
        /// When this is true, the caller's version is compared with the one in the archive name,
        /// and current.txt is neither read nor written.
        /// </summary>
        private bool useVersionForUpdate = false;

        public override UpdateConfig Default
        {
            // Null, so no built-in default settings are supplied.
            get { return null; }
        }

        public bool UpdateDialogOnlyWhenUpdating
        {
            get { return updateDialogOnlyWhenUpdating; }
            set { updateDialogOnlyWhenUpdating = value; }
        }

        public string DistHost
        {
            get { return distHost; }
            set { distHost = value; }
        }

        public string DownloadDir
        {
            get { return downloadDir; }
            set { downloadDir = value; }
        }

        public string OldVersionDir
        {
            get { return oldVersionDir; }
            set { oldVersionDir = value; }
        }

        public string ZipPassword
        {
            get { return zipPassword; }
            set { zipPassword = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        public bool UncUrl
        {
            get { return uncUrl; }
            set { uncUrl = value; }
        }

        public bool UseVersionForUpdate
        {
            get { return useVersionForUpdate; }
            set { useVersionForUpdate = value; }
        }

        /// <summary>
        /// This is left out of XML serialization and exposes the base class's fileName field.
        /// </summary>
        [XmlIgnore()]
        public string FileName
        {
            get { return base.fileName; }
            set { base.fileName = value; }
        }
    }
}
