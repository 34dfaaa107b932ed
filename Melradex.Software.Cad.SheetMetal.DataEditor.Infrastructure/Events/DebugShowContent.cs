/*
 * Debug content views that can be requested for display.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events
{
  public enum DebugShowContent
  {
    DataGridColumnTest,
    SheetSelectionTest
  }
}
