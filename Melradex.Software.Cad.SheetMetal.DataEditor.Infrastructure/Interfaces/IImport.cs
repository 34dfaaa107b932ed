/*
 * Imports data from a source connection into TargetRepository; Import takes an IProgressStatus,
 * and ImportReport holds the outcome as text lines.
 */
using System.Collections.Generic;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IImport
    {
        string SourceConnectionString { get; set; }
        IRepository TargetRepository { get; set; }
        ICollection<string> ImportReport { get; }
        bool ShowUserDefinedConnectionDlg();
        void Import(IProgressStatus progress);
    }
}
