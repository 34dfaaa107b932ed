/*
 * Code-behind that builds the view from its XAML markup through InitializeComponent and adds no
 * logic of its own.
 */
using System.Windows;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.Views
{
    /// <summary>
    /// Interaction logic for NotificationView.xaml
    /// </summary>
    public partial class NotificationView
    {
        public NotificationView()
        {
            InitializeComponent();
        }
    }
}
