using System.IO;
using System.Linq;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Services
{
    /// <summary>
    /// Tells whether data was saved since the start, i.e. whether the working copy of the database
    /// differs from the live database it was copied from.
    /// </summary>
    public class ChangedDataModelState : IChangedDataModelState
    {
        public bool HasChangedData
        {
            get
            {
                var provider = (WorkingCopyDatabaseConnectionProvider)ServiceLocator.Current.GetInstance<IDatabaseConnectionProvider>();
                // Without a working copy the database folder is the live one, and both names agree.
                var workingCopy = Path.Combine(provider.DatabaseFolderPath, provider.DatabaseName) + ".sdf";
                var live = provider.DatabaseFullFilename;
                return File.Exists(workingCopy) && !(File.Exists(live) && File.ReadAllBytes(workingCopy).SequenceEqual(File.ReadAllBytes(live)));
            }
        }
    }
}
