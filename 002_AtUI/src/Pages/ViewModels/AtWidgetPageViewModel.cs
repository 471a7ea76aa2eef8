/*
 * Backs the widget list page with pooled widget view models mirrored from the layout's widget
 * list, the current selection, and add, delete and move commands that change the layout directly.
 * Layout changes flow back through the mirrored collection, and its change handler picks the
 * selection, so the commands never set it. Selecting a different widget cancels any pending name
 * pick held in the widget view model's static target.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;

namespace AtUI.Pages.ViewModels
{
    public class AtWidgetPageViewModel : AtUIViewModel
    {
        public ReadOnlyReactiveCollection<AtWidgetViewModel> Widgets { get; }
        public ReactiveProperty<AtWidgetViewModel> SelectedWidget { get; }
        private AtWidgetViewModel SelectedWidgetBeforeMove { get; set; }
        private ObservableCollection<AtWidget> TmpWidgets { get; set; }

        public ReactiveCommand Add { get; }
        public ReactiveCommand Delete { get; }
        public ReactiveCommand<bool> Move { get; }

        public AtWidgetPageViewModel()
        {
            TmpWidgets = new ObservableCollection<AtWidget>();

            // View models come from the shared pool and disposeElement is false, so a widget
            // leaving the layout does not dispose its pooled view model here.
            Widgets = Formula.Layout.Widgets
                .ToReadOnlyReactiveCollection(x => VMPool.Get<AtWidget, AtWidgetViewModel>(x), disposeElement: false)
                .AddTo(CompositeDisposable);
            SelectedWidget = new ReactiveProperty<AtWidgetViewModel>().AddTo(CompositeDisposable);
            SelectedWidget.Subscribe(x =>
            {
                if (x != AtWidgetViewModel.InstanceToSetFieldName.Value)
                {
                    AtWidgetViewModel.InstanceToSetFieldName.Value = null;
                }
            });
            Widgets.CollectionChangedAsObservable().Subscribe(x =>
            {
                if (x.NewItems != null &&
                    (x.OldItems == null ||
                     x.NewItems.Count > x.OldItems.Count))
                {
                    AtWidget w = (x.NewItems[0] as AtWidgetViewModel).Model;
                    if (TmpWidgets.Contains(w))
                    {
                        if (SelectedWidgetBeforeMove.Model == w)
                        {
                            SelectedWidget.Value = SelectedWidgetBeforeMove;
                        }
                        TmpWidgets.Remove(w);
                    }
                    else
                    {
                        // A plain addition selects the last added item, so a widget created by Add
                        // becomes the selection.
                        SelectedWidget.Value = x.NewItems[x.NewItems.Count - 1] as AtWidgetViewModel;
                    }
                }
                else if (x.NewItems != null &&
                         x.NewItems.Count > 0)
                {
                    SelectedWidget.Value = x.NewItems[0] as AtWidgetViewModel;
                }
            }).AddTo(CompositeDisposable);

            Add = new ReactiveCommand().AddTo(CompositeDisposable);
            Add.Subscribe(x => { Formula.Layout.AddWidget(); });

            // Delete and Move are enabled only while a widget is selected, which lets their
            // handlers read SelectedWidget.Value without a null check.
            Delete =
                SelectedWidget
                    .Select(x => x != null)
                    .ToReactiveCommand()
                    .AddTo(CompositeDisposable);
            Delete.Subscribe(x => { Formula.Layout.DeleteWidget(SelectedWidget.Value.Model); });

            Move =
                SelectedWidget
                    .Select(x => x != null)
                    .ToReactiveCommand<bool>()
                    .AddTo(CompositeDisposable);
            Move.Subscribe(up =>
            {
                SelectedWidgetBeforeMove = SelectedWidget.Value;
                MoveWidget(SelectedWidget.Value.Model, up);
            });

            AddToHasErrors(Widgets.HasErrors());
        }

        private int MoveWidget(AtWidget widget, bool up)
        {
            return Formula.Layout.MoveWidget(widget, up);
        }
    }
}
