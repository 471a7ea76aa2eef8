/*
 * Base class for table filter view models. It binds ObjectKey, FilterString and FilterType two-way
 * to the Filter model and combines their validation errors. Derived classes build their property
 * selection on ObjectKey and override DisplayName.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// Widget.Filterに対応するコントロールVM
    /// </summary>
    public abstract class TableFilterViewModel : AtUIViewModel
    {
        internal Filter _model;

        public Filter Model { get => _model; }

        public TableFilterViewModel(Filter filter)
        {
            _model = filter;
            ObjectKey = filter.ToReactivePropertyAsSynchronized(x => x.ObjectKey).AddTo(CompositeDisposable);
            // DisplayName is computed by derived classes. Each ObjectKey change raises
            // PropertyChanged for it so that bound views refresh.
            ObjectKey.Subscribe(_ => OnPropertyChanged(nameof(DisplayName))).AddTo(CompositeDisposable);

            // Validation uses the data annotations on FilterString. Because it is Required, an
            // empty filter string counts as an error.
            FilterString = filter.ToReactivePropertyAsSynchronized(x => x.FilterString)
                .SetValidateAttribute(() => FilterString)
                .AddTo(CompositeDisposable);
            FilterType = filter.ToReactivePropertyAsSynchronized(x => x.FilterType)
                .SetValidateAttribute(() => FilterType)
                .AddTo(CompositeDisposable);

            AddToHasErrors([
                FilterString.ObserveHasErrors, 
                FilterType.ObserveHasErrors,
                ObjectKey.ObserveHasErrors,
                ]);
        }

        public ReactiveProperty<string> ObjectKey { get; }

        public virtual string DisplayName { get;  }

        /// <summary>
        /// フィルター文字列
        /// </summary>
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> FilterString { get; }


        /// <summary>
        /// フィルター条件
        /// </summary>
        public ReactiveProperty<string> FilterType { get; }
    }
}
