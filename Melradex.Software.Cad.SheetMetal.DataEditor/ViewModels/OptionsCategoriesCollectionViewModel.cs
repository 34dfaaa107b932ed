/*
 * Groups child option categories under a fixed title given at construction; it does not override
 * OnShowAction, so its ShowCommand does nothing.
 */
using System.Collections.Generic;
using Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels.BaseClasses;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ViewModels
{
    public class OptionsCategoriesCollectionViewModel : OptionsCategoryViewModelBase
    {
        private string _Title = string.Empty;
        private readonly ICollection<OptionsCategoryViewModelBase> _Categories = new List<OptionsCategoryViewModelBase>();


        public OptionsCategoriesCollectionViewModel(string title)
        {
            _Title = title;
        }

        public override string Title
        {
            get { return _Title; }
        }

        /// <summary>
        /// Returns the live list, so items added here or through Add share one collection; Add does
        /// not reject null.
        /// </summary>
        public ICollection<OptionsCategoryViewModelBase> Categories
        {
            get { return _Categories; }
        }

        public void Add(OptionsCategoryViewModelBase category)
        {
            _Categories.Add(category);
        }
    }
}
