/*
 * Edits a view-image widget's view name and component name, both two-way synchronised with the
 * option's OptionList. The view name is required, and the error states of both properties go to
 * the base class's overall error state.
 */
using AtFormula;
using System;
using System.Collections.Generic;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    public class ViewImageOptionViewModel : GeneralWidgetOptionViewModel<ViewImageOption>
    {
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> ViewName { get; }
        public ReactiveProperty<string> ComponentName { get; }
        public ViewImageOptionViewModel(ViewImageOption option) : base(option)
        {
            // Binds to the constructor argument's OptionList; SetValidateAttribute runs the
            // Required check on each change.
            ViewName = option.OptionList.ToReactivePropertyAsSynchronized(x => x.ViewName).SetValidateAttribute(() => ViewName).AddTo(CompositeDisposable);
            ComponentName = option.OptionList.ToReactivePropertyAsSynchronized(x => x.ComponentName).SetValidateAttribute(() => ComponentName).AddTo(CompositeDisposable);
            // Passes both error streams to the base class, so an error in either property counts
            // as an error of the option.
            AddToHasErrors(new List<IObservable<bool>>() { ViewName.ObserveHasErrors, ComponentName.ObserveHasErrors });
        }
    }
}
