/*
 * Holds the Filter model for a filter control view model. It exposes the model read-only through
 * Model, while _model stays reachable from within the same assembly.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// Widget.Filterに対応するコントロールVM
    /// </summary>
    public abstract class FilterViewModel : AtUIViewModel
    {
        internal Filter _model;

        public Filter Model { get => _model; }

        public FilterViewModel(Filter filter)
        {
            _model = filter;
        }
    }
}
