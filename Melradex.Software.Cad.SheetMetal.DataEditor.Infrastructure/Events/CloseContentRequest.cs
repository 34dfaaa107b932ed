/*
 * Ways a request to close content can be handled.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events
{
  public enum CloseContentRequest
  {
    ConfirmChangings,
    Immediately
  }
}
