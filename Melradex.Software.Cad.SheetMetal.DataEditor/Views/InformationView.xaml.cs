/*
 * Code-behind that loads the control's XAML layout and opens navigation requests outside the
 * application.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Views
{
    /// <summary>
    /// Interaction logic for InformationView.xaml
    /// </summary>
    public partial class InformationView : UserControl
    {
        public InformationView()
        {
            this.InitializeComponent();
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the absolute URI to the shell, which opens it in its default handler.
            Process.Start(e.Uri.AbsoluteUri);
        }
    }
}
