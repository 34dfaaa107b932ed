using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Views.Contents
{
    /// <summary>
    /// Interaction logic for GeneralContentView.xaml
    /// </summary>
    public partial class GeneralContentView : UserControl
    {
        public GeneralContentView()
        {
            // Builds the grid with the page's controls declared in the XAML.
            this.InitializeComponent();
        }
    }
}
