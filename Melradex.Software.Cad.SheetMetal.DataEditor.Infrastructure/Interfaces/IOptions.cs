/*
 * Password options; TryAssignPasswordOptions sets both values together and returns whether they
 * were taken.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IOptions : ISheetMetalData
    {
        string Password { get; }
        bool UsingPassword { get; }
        bool TryAssignPasswordOptions(bool usingPassword, string password);
    }
}
