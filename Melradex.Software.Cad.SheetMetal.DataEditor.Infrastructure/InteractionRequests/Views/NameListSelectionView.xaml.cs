/*
 * Code-behind whose single constructor builds this WPF user control from its XAML markup, nothing
 * more.
 */
using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.Views
{
    public partial class NameListSelectionView : UserControl
    {
        public NameListSelectionView()
        {
            InitializeComponent();
        }
    }
}
