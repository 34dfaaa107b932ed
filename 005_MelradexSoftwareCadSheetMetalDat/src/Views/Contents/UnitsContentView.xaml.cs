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
            // Builds the empty grid declared in the XAML; nothing else is created.
            this.InitializeComponent();
        }
    }
}
