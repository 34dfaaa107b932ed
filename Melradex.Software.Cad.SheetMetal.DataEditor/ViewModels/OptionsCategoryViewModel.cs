/*
 * Wraps one content view model as a selectable category. Title is read from the content on each
 * access, and executing ShowCommand raises ShowEvent with this category as the sender.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels.BaseClasses;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
    public class OptionsCategoryViewModel : OptionsCategoryViewModelBase
    {
        private readonly OptionsContentViewModelBase content;

        public event EventHandler ShowEvent;

        public OptionsCategoryViewModel(OptionsContentViewModelBase content)
        {
            this.content = content;
        }

        public override string Title
        {
            // Not cached, so each read returns the content's current title.
            get { return content.Title; }
        }

        public OptionsContentViewModelBase Content
        {
            get { return content; }
        }

        /// <summary>
        /// Implements the actual command method of the <see cref="OptionsCategoryViewModelBase.ShowCommand"/>.
        /// </summary>
        protected override void OnShowAction()
        {
            // With no subscribers the show action does nothing; otherwise each handler receives
            // this category as sender and a new EventArgs.
            if (ShowEvent != null)
            {
                ShowEvent(this, new EventArgs());
            }
        }
    }
}
