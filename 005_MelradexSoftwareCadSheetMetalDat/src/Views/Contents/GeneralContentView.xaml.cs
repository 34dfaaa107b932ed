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
            // Builds the empty grid declared in the XAML; nothing else is created.
            this.InitializeComponent();
        }
    }
}
