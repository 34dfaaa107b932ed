/*
 * Button sets a confirmation can offer; IInteractionRequestProvider.Confirmation defaults to
 * OkCancel.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum ConfirmationType
    {
        OkCancel,
        YesCancel,
        YesNo
    }
}
