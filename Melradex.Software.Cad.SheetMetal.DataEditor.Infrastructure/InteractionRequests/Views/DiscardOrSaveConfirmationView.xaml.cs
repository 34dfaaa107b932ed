/*
 * WPF user control code-behind with no logic beyond loading its XAML-defined layout at
 * construction.
 */
using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.Views
{
    public partial class DiscardOrSaveConfirmationView : UserControl
    {
        public DiscardOrSaveConfirmationView()
        {
            InitializeComponent();
        }
    }
}
