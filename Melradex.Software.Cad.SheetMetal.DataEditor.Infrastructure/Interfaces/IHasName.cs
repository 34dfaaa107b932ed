/*
 * Objects exposing a read-only name; IMachine, IMaterial and ISheet add a setter.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IHasName
    {
        string Name { get; }
    }
}
