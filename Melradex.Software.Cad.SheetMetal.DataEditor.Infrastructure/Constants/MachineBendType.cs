/*
 * Kinds of bending machine; Undefined is the zero default value.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
  public enum MachineBendType
  {
    Undefined,
    ToolPairBendMachine,
    NoToolPairBendMachine,
  }
}
