/*
 * Collects ICopyrightInformation items one at a time through Add.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
  public interface ICopyrightsCollector
  {
    void Add(ICopyrightInformation item);
  }
}
