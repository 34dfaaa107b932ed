using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Services
{
    /// <summary>
    /// Tells whether the data of the LocalContext repository has changes that are not saved, and
    /// lets the user save or discard them.
    /// </summary>
    public class UnsavedDataState : IUnsavedDataState
    {
        private static IRepository Repository
        {
            get { return ServiceLocator.Current.GetInstance<IRepository>(DataContextNames.LocalContext); }
        }

        /// <summary>
        /// True when an object the repository gives was added or changed since the last save.
        /// </summary>
        public bool HasUnsavedData
        {
            get
            {
                var repository = Repository;
                var data = new IEnumerable<ISheetMetalData>[]
                {
                    repository.GetAttributeDefinitions(), repository.GetMaterials(), repository.GetSheets(), repository.GetTools(),
                    repository.GetToolDieGroups(), repository.GetToolPistonGroups(), repository.GetToolLists(), repository.GetMachines(),
                    repository.GetMachineBendings(), repository.GetToolGroupBendings(), repository.GetDefaultToolPairs(),
                    repository.GetFormularies(), new ISheetMetalData[] { repository.GetOptions() }
                };
                return data.SelectMany(items => items).Any(item => repository.HasChanges(item));
            }
        }

        /// <summary>
        /// Asks whether to save or discard the changes and does it; false when the user cancels.
        /// </summary>
        public bool SaveUnsavedDataRequest()
        {
            var localization = ServiceLocator.Current.GetInstance<ILocalization>();
            bool save;
            if (!ServiceLocator.Current.GetInstance<IInteractionRequestProvider>().DiscardOrSaveConfirmation(localization.GetLocalizedMelradexMessage(60435, "Es gibt ungespeicherte Änderungen. Sollen sie gespeichert oder verworfen werden?"), out save))
            {
                return false;
            }

            if (save)
            {
                Repository.SaveChanges();
            }
            else
            {
                Repository.RecreateInMemory();
            }

            return true;
        }
    }
}
