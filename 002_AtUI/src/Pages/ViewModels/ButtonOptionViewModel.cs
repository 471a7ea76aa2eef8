/*
 * Edits a button widget's label, keeping it two-way synchronised with the model and required to be
 * non-empty.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    public class ButtonOptionViewModel : WidgetOptionViewModel<ButtonOption>
    {
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> ButtonLabel { get; }

        public ButtonOptionViewModel(ButtonOption option) : base(option)
        {
            // SetValidateAttribute applies the Required attribute above to each change of value.
            ButtonLabel = _model.ButtonContents.ToReactivePropertyAsSynchronized(x => x.ButtonLabel).SetValidateAttribute(() => ButtonLabel).AddTo(CompositeDisposable);
            // Feeds this property's error state into the base's combined error state.
            AddToHasErrors(ButtonLabel.ObserveHasErrors);
        }
    }
}
