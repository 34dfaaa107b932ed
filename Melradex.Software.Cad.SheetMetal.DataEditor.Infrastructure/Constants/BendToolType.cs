/*
 * Lists the kinds of bending tool, with None as the zero default.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    public enum BendToolType
    {
        None,
        NormalBend,
        ZBend,
        ShaftBend,
        WingBend,
        SwingFolding,
        OtherBend
    }
}
