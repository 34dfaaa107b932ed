namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.InteractionRequests.ViewModels
{
    using System;
    using System.ComponentModel;
    using Microsoft.Practices.Prism.Mvvm;
    using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

    /// <summary>
    /// Viewmodel of name container.
    /// </summary>
    public class NameSelectionViewModel : BindableBase, IHasName, IIsCheckedBehavior
    {
        private bool isChecked;
        private Action action;

        /// <summary>
        /// Initializes a new instance of the <see cref="NameSelectionViewModel"/> class.
        /// </summary>
        /// <param name="name">The name of container.</param>
        /// <param name="isChecked">If checked.</param>
        /// <param name="action">A execution context to call when property IsChecked is changed.</param>
        public NameSelectionViewModel(string name, bool isChecked, Action action)
        {
            this.Name = name;
            this.isChecked = isChecked;
            this.action = action;
            // The instance subscribes to its own PropertyChanged event, so the callback runs only
            // after SetProperty has stored a changed value.
            this.PropertyChanged += this.OnPropertyChanged;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether is checked, or not.
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set { this.SetProperty(ref this.isChecked, value); }
        }

        /// <summary>
        /// Called when a property changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The event argument.</param>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The property name is compared ordinally against a name taken from an expression, so
            // renaming IsChecked keeps this check in step.
            if (args.PropertyName.Equals(Microsoft.Practices.Prism.Mvvm.PropertySupport.ExtractPropertyName(() => this.IsChecked), StringComparison.Ordinal))
            {
                // The callback is optional; a null action just turns off the change notification.
                if (this.action != null)
                {
                    // because this value is standard value type we can simple use action here
                    this.action();
                }
            }
        }
    }
}
