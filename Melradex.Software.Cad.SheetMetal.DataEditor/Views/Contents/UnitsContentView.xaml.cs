using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Views.Contents
{
    /// <summary>
    /// Interaction logic for UnitsContentView.xaml
    /// </summary>
    public partial class UnitsContentView : UserControl
    {
        public UnitsContentView()
        {
            // Builds the grid with the page's controls declared in the XAML.
            this.InitializeComponent();
        }
    }
}
