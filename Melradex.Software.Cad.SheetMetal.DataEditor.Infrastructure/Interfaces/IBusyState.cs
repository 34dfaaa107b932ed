/*
 * Lets callers switch the application into its busy state.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IBusyState
    {
        void SetBusy();
    }
}
