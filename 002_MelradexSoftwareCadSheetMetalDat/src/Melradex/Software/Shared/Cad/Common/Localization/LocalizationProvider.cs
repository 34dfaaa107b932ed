namespace Melradex.Software.Shared.Cad.Common.Localization
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Gives the text of a message id. Without a readable message catalogue the fallback text is
    /// used, formatted with its arguments.
    /// </summary>
    public class LocalizationProvider
    {
        private static LocalizationProvider current = new LocalizationProvider(null);

        private readonly MessagesProvider messagesProvider;

        private LocalizationProvider(MessagesProvider messagesProvider)
        {
            this.messagesProvider = messagesProvider;
        }

        /// <summary>
        /// Gets the provider that serves every caller; it exists before any catalogue is read.
        /// </summary>
        public static LocalizationProvider Current
        {
            get { return current; }
        }

        /// <summary>
        /// Installs a provider for the given messages as the current one.
        /// </summary>
        public static void Create(MessagesProvider messagesProvider)
        {
            current = new LocalizationProvider(messagesProvider);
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
            this.MessageCatalog = messageCatalog;
        }

        public MelradexMessageCatalog MessageCatalog { get; private set; }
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
