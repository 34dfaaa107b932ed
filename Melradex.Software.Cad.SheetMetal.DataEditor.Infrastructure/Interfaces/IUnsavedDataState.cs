/*
 * Reports whether unsaved data exists and offers a save request returning a bool.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IUnsavedDataState
    {
        bool HasUnsavedData { get; }
        bool SaveUnsavedDataRequest();
    }
}
