/*
 * Code-behind for a user control that only loads its XAML-declared layout when constructed.
 */
using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Views
{
    /// <summary>
    /// Interaction logic for EditEnableView.xaml
    /// </summary>
    public partial class EditEnableView : UserControl
    {
        public EditEnableView()
        {
            this.InitializeComponent();
        }
    }
}
