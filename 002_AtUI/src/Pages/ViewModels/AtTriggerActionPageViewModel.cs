/*
 * Shows the formula's trigger/actions as view models from VMPool, tracks the selection, and offers
 * Add and Delete commands.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;

namespace AtUI.Pages.ViewModels
{
    public class AtTriggerActionPageViewModel : AtUIViewModel
    {
        public ReadOnlyReactiveCollection<AtTriggerActionViewModel> TriggerActions { get; }
        public ReactiveProperty<AtTriggerActionViewModel> SelectedTriggerAction { get; }

        public ReactiveCommand Add { get; }
        public ReactiveCommand Delete { get; }

        public AtTriggerActionPageViewModel()
        {
            // disposeElement is false because the element view models come from VMPool; removing
            // one from this list must not dispose it.
            TriggerActions = Formula.Relation.TriggerActions
                .ToReadOnlyReactiveCollection(x => VMPool.Get(x), disposeElement: false)
                .AddTo(CompositeDisposable);
            SelectedTriggerAction = new ReactiveProperty<AtTriggerActionViewModel>().AddTo(CompositeDisposable);

            Add = new ReactiveCommand().AddTo(CompositeDisposable);
            // Adds through the model, then selects the pooled view model of the new entry.
            Add.Subscribe(x => { SelectedTriggerAction.Value = VMPool.Get(Formula.Relation.AddTriggerAction()); });

            // Delete can execute only while something is selected.
            Delete =
                SelectedTriggerAction
                    .Select(x => x != null)
                    .ToReactiveCommand()
                    .AddTo(CompositeDisposable);
            // Disposes the selected model; this command does not clear the selection.
            Delete.Subscribe(x => { SelectedTriggerAction.Value.Model.Dispose(); });

            // HasErrors is true while any listed trigger/action has errors.
            AddToHasErrors(TriggerActions.HasErrors());
        }
    }
}
