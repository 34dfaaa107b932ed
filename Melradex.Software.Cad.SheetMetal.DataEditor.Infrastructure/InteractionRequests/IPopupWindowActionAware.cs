/*
 * Lets popup content receive the WPF window hosting it and the Prism notification it shows.
 */
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests
{
    public interface IPopupWindowActionAware
    {
        Window HostWindow { get; set; }
        INotification HostNotification { get; set; }
    }
}
