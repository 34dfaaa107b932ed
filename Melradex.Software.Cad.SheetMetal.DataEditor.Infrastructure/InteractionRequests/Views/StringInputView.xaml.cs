/*
 * Code-behind whose constructor only loads the view's XAML layout; this class does no input
 * handling itself.
 */
using System.Windows;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.Views
{
    /// <summary>
    /// Interaction logic for StringInputView.xaml
    /// </summary>
    public partial class StringInputView
    {
        public StringInputView()
        {
            InitializeComponent();
        }
    }
}
