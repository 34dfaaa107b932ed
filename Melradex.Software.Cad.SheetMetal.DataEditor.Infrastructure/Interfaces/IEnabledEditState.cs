/*
 * Reports whether editing is currently allowed.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
  public interface IEnabledEditState
  {
    bool IsEditingEnabled { get; }
  }
}
