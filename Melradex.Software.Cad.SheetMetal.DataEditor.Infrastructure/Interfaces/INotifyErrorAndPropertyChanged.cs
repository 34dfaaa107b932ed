using System.ComponentModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    /// <summary>
    /// Notifies both property changes and changes of the validation errors of a property.
    /// </summary>
    public interface INotifyErrorAndPropertyChanged : INotifyPropertyChanged, INotifyDataErrorInfo
    {
    }
}
