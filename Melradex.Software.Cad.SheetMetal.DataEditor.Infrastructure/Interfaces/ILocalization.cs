/*
 * Localizes a message by its id, given the message text and format arguments.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface ILocalization
    {
        string GetLocalizedMelradexMessage(int messageId, string message, params object[] args);
    }
}
