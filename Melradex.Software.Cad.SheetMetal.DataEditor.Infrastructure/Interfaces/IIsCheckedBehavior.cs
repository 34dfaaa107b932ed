/*
 * Exposes a checked state that can be read and set.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IIsCheckedBehavior
    {
        bool IsChecked { get; set; }
    }
}
