/*
 * Attaches an error message to a property given by name.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface ISetError
    {
        void SetError(string propertyName, string errorMessage);
    }
}
