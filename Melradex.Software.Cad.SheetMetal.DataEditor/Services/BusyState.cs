using System;
using System.Windows.Input;
using System.Windows.Threading;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Services
{
    /// <summary>
    /// Shows the wait cursor until the user interface is idle again, so callers never clear it.
    /// </summary>
    public class BusyState : IBusyState
    {
        public void SetBusy()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = null), DispatcherPriority.ApplicationIdle);
        }
    }
}
