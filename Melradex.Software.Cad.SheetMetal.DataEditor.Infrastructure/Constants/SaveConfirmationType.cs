/*
 * Button choices for IInteractionRequestProvider.DiscardOrSaveConfirmation; SaveDiscardCancel is
 * the zero default.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum SaveConfirmationType
    {
        SaveDiscardCancel = 0
        , ActivateDiscardCancel = 1
    }
}
