using System.Windows;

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
        }
    }
}
