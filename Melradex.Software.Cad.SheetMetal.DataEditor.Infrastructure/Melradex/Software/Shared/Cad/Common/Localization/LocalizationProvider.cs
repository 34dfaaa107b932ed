namespace Melradex.Software.Shared.Cad.Common.Localization
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Gives the text of a message id. No message catalogue is ever read, so the fallback text is
    /// used, formatted with its arguments.
    /// </summary>
    public class LocalizationProvider
    {
        /// <summary>
        /// Gets the provider that serves every caller.
        /// </summary>
        public static LocalizationProvider Current { get; } = new LocalizationProvider();

        /// <summary>
        /// Would install the given messages; as no catalogue is read there are none, and Current stays.
        /// </summary>
        public static void Create(MessagesProvider messagesProvider)
        {
        }

        public string GetLocalizedMelradexMessage(int messageId, string message, params object[] args)
        {
            return args == null || args.Length == 0 ? message : string.Format(CultureInfo.CurrentCulture, message, args);
        }
    }

    /// <summary>
    /// Serves the messages of one catalogue.
    /// </summary>
    public class MessagesProvider
    {
        public MessagesProvider(MelradexMessageCatalog messageCatalog)
        {
        }
    }

    /// <summary>
    /// A message catalogue. The catalogue files are encrypted; their format is not known here,
    /// so none is read.
    /// </summary>
    public class MelradexMessageCatalog
    {
        private MelradexMessageCatalog()
        {
        }

        /// <summary>
        /// Always throws NotSupportedException: encrypted catalogues are not read.
        /// </summary>
        public static MelradexMessageCatalog GetMessageCatalogFromEncryptedStream(Stream encryptedStream)
        {
            throw new NotSupportedException("Encrypted message catalogues are not supported.");
        }
    }
}
