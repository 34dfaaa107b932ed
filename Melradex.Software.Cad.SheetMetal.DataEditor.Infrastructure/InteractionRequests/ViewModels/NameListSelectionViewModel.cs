namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Viewmodel for the generic name list selection dialog.
    /// </summary>
    public class NameListSelectionViewModel : PopupWindowViewModelBase
    {
        #region Members
        private readonly ICollection<NameSelectionViewModel> items = new List<NameSelectionViewModel>();
        private readonly ILocalization localization;
        private readonly bool isNoneSelectionAllowed;

        private string statusMessage = string.Empty;
        #endregion Members

        /// <summary>
        /// Initializes a new instance of the <see cref="NameListSelectionViewModel"/> class.
        /// </summary>
        public NameListSelectionViewModel()
        {
            // NOTE: ctor of base-class must be called first
            if (DesignMode.IsInDesignMode)
            {
                // In the designer no service locator is configured, so the design-time
                // localization is used instead.
                this.localization = DesignMode.Localization;
            }
            else
            {
                this.localization = ServiceLocator.Current.GetInstance<ILocalization>();
            }

            // The localization must be assigned before this line because the header text is looked
            // up through it.
            this.Header = this.localization.GetLocalizedMelradexMessage(60506, "Name");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NameListSelectionViewModel"/> class.
        /// </summary>
        /// <param name="names">All available names.</param>
        /// <param name="isNoneSelectionAllowed">If none selection is allowed.</param>
        public NameListSelectionViewModel(IEnumerable<string> names, bool isNoneSelectionAllowed)
            : this()
        {
            // This is assigned before the items are created, since the selection callback reads
            // it.
            this.isNoneSelectionAllowed = isNoneSelectionAllowed;
            foreach (var name in names)
            {
                // Every name starts unchecked, so when none selection is not allowed OK stays
                // disabled until the user checks one.
                this.items.Add(new NameSelectionViewModel(name, false, this.OnNameSelectionChanged));
            }
        }

        /// <summary>
        /// Gets all available name of type <see cref="NameSelectionViewModel"/>.
        /// </summary>
        public ICollection<NameSelectionViewModel> Items => this.items;

        /// <summary>
        /// Gets or sets the header of dialog.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Gets or sets a message information. Can be null.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets all selected names.
        /// </summary>
        public IEnumerable<string> SelectedNames
        {
            get
            {
                var result = new List<string>();

                foreach (var item in this.Items)
                {
                    if (item.IsChecked)
                    {
                        result.Add(item.Name);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether something is selected.
        /// </summary>
        public bool HasSelectedNames => this.Items.Any(x => x.IsChecked);

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        public System.Windows.Input.ICommand OkCommand => this.okCommand;

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand => this.cancelCommand;

        /// <summary>Gets the localized message at the status line</summary>
        public string StatusMessage { get => this.statusMessage; set => this.SetProperty(ref this.statusMessage, value); }

        /// <summary>
        /// Retrieves whether name selection is valid or not.
        /// </summary>
        /// <returns><c>true</c> if valid, otherwise <c>false</c></returns>
        protected override bool CanOkAction()
        {
            // With none selection allowed, OK is always possible; otherwise at least one checked
            // name is required.
            return this.isNoneSelectionAllowed || this.HasSelectedNames;
        }

        /// <summary>
        /// Called after selection of names is changed.
        /// Status message updated if nothing is selected and single selection is required.
        /// </summary>
        private void OnNameSelectionChanged()
        {
            // Runs on every check change; the status line shows a hint only while a required
            // selection is empty.
            if (!this.isNoneSelectionAllowed && !this.HasSelectedNames)
            {
                this.StatusMessage = this.localization.GetLocalizedMelradexMessage(60507, "Mindestens einen Namen auswählen.");
            }
            else
            {
                this.StatusMessage = string.Empty;
            }

            // Re-evaluates the OK command, because CanOkAction depends on the current check state.
            this.RaiseCanOKActionChanged();
        }
    }
}
