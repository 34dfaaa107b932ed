/*
 * Report kinds; Standard is the zero default and Import the other.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events
{
  public enum ReportType
  {
    Standard,
    Import
  }
}
