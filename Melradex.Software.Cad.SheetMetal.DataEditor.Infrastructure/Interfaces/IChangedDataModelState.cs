/*
 * Reports whether the data model currently holds changed data.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IChangedDataModelState
    {
        bool HasChangedData { get; }
    }
}
