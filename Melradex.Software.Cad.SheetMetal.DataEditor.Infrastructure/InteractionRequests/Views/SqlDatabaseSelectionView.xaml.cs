using System.Windows;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.Views
{
    /// <summary>
    /// Interaction logic for SqlDatabaseSelectionView.xaml
    /// </summary>
    public partial class SqlDatabaseSelectionView
    {
        public SqlDatabaseSelectionView()
        {
            // Builds the login, server and database controls; any setup using those fields belongs
            // after this.
            InitializeComponent();
            // A password box does not bind: what the user types goes to the view model.
            PasswordTextBox.PasswordChanged += (sender, e) => ((SqlDatabaseSelectionViewModel)DataContext).Password = PasswordTextBox.Password;
        }
    }
}
