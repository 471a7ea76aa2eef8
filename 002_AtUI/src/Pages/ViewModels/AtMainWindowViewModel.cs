/*
 * Builds the main window's view-model tree: one formula-command view model and one view model for
 * each page (data sources, layers, widgets, triggers/actions), each page held in a
 * ReactiveProperty. The page view models and their wrapping properties are all added to
 * CompositeDisposable, so disposing this view model disposes every page.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// メインウィンドウのビューモデル：各ページのビューモデルを作る。
    /// </summary>
    public class AtMainWindowViewModel : AtUIViewModel
    {
        public AtMainWindowViewModel()
        {
            // Pages are built here in order, and the trigger/action page already reads
            // Formula.Relation in its constructor, so the AtFormula instance must be ready first.
            FormulaViewModel = new AtFormulaViewModel().AddTo(CompositeDisposable);
            DataSourcePage = new ReactiveProperty<AtDataSourcePageViewModel>(new AtDataSourcePageViewModel().AddTo(CompositeDisposable)).AddTo(CompositeDisposable);
            LayerPage = new ReactiveProperty<AtLayerPageViewModel>(new AtLayerPageViewModel().AddTo(CompositeDisposable)).AddTo(CompositeDisposable);
            WidgetPage = new ReactiveProperty<AtWidgetPageViewModel>(new AtWidgetPageViewModel().AddTo(CompositeDisposable)).AddTo(CompositeDisposable);
            TriggerActionPage = new ReactiveProperty<AtTriggerActionPageViewModel>(new AtTriggerActionPageViewModel().AddTo(CompositeDisposable)).AddTo(CompositeDisposable);
        }

        public AtFormulaViewModel FormulaViewModel { get; }

        public ReactiveProperty<AtDataSourcePageViewModel> DataSourcePage { get; }

        public ReactiveProperty<AtLayerPageViewModel> LayerPage { get; }

        public ReactiveProperty<AtWidgetPageViewModel> WidgetPage { get; }

        public ReactiveProperty<AtTriggerActionPageViewModel> TriggerActionPage { get; }
    }
}
