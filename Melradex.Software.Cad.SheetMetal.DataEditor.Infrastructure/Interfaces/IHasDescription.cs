/*
 * Objects that carry an editable description text.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IHasDescription
    {
        string Description { get; set; }
    }
}
