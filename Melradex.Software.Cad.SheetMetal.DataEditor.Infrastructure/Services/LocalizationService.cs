/*
 * Turns an encrypted message catalog stream into a MessagesProvider handed to
 * LocalizationProvider.Create, and answers lookups through the static
 * LocalizationProvider.Current, so the instance itself holds no state.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Services
{
    using System.IO;

    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
    using Melradex.Software.Shared.Cad.Common.Localization;

    public class LocalizationService : ILocalization
    {
        public LocalizationService()
        {
        }

        public void SetMessageCatalog(Stream encryptedStream)
        {
            var messageCatalog = MelradexMessageCatalog.GetMessageCatalogFromEncryptedStream(encryptedStream);
            var messagingProvider = new MessagesProvider(messageCatalog);
            LocalizationProvider.Create(messagingProvider);
        }

        public string GetLocalizedMelradexMessage(int messageId, string message, params object[] args)
        {
            // The id, the fallback text and the format arguments are all passed on unchanged.
            return LocalizationProvider.Current.GetLocalizedMelradexMessage(messageId, message, args);
        }
    }
}
