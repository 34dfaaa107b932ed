using System;
using System.IO;
using System.Xml.Serialization;

namespace Melradex.Software.Shared.Tools.Configuration
{
    /// <summary>
    /// Base of a configuration whose public properties are read from an XML file.
    /// </summary>
    /// <typeparam name="T">The configuration class itself.</typeparam>
    public abstract class MelradexConfig<T> where T : MelradexConfig<T>, new()
    {
        /// <summary>
        /// The file the configuration was read from.
        /// </summary>
        protected string fileName;

        /// <summary>
        /// The configuration used when no file can be read; null means none.
        /// </summary>
        public abstract T Default { get; }

        /// <summary>
        /// Reads the configuration from the default file, the class name with ".xml".
        /// </summary>
        public static T Load()
        {
            return Load(string.Empty);
        }

        /// <summary>
        /// Reads the configuration from the given file; a relative name is resolved against
        /// <see cref="MelradexConfigSettings.ConfigBasePath"/>, an empty one gives the default file.
        /// A file that is missing or unreadable gives <see cref="Default"/>.
        /// </summary>
        public static T Load(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = typeof(T).Name + ".xml";
            }
            fileName = Path.Combine(MelradexConfigSettings.ConfigBasePath, fileName);

            T config;
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    config = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                config = new T().Default;
            }
            if (config != null)
            {
                config.fileName = fileName;
            }
            return config;
        }
    }
}
