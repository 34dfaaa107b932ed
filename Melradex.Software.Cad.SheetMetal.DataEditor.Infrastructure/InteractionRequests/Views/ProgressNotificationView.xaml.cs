/*
 * Code-behind for a WPF view: the constructor loads the XAML-defined layout, and no progress logic
 * lives here.
 */
using System.Windows;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.Views
{
    /// <summary>
    /// Interaction logic for ProgressNotificationView.xaml
    /// </summary>
    public partial class ProgressNotificationView
    {
        public ProgressNotificationView()
        {
            InitializeComponent();
        }
    }
}
