using System.Windows;
using System.Windows.Controls;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.DefaultWindows
{
    /// <summary>
    /// Interaktionslogik für DefaultPopupWindow.xaml
    /// </summary>
    public partial class DefaultPopupWindow : Window
    {
        /// <summary>
        /// Parameterless constructor, so the window can be created without arguments to host
        /// request content.
        /// </summary>
        public DefaultPopupWindow()
        {
            // Builds the XAML tree, so the ContentControl field stays null until this has run.
            InitializeComponent();
        }
    }
}
