/*
 * Code-behind for a user control whose only logic is loading its XAML-declared content on
 * construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Views
{
    /// <summary>
    /// Interaction logic for OptionsView.xaml
    /// </summary>
    public partial class OptionsView : UserControl
    {
        public OptionsView()
        {
            this.InitializeComponent();
        }
    }
}
