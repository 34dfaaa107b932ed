namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
  public interface ICopyrightInformation
  {
    string Text { get; }
    
    string Link { get; }
  }
}
