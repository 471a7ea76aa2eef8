/*
 * Exposes four checkbox-visibility flags of a CvTypeSummaryOption as bindable properties. Each
 * property is kept two-way in step with the matching flag on option.CvStubContents, so a change on
 * either side reaches the other. The bindings are added to CompositeDisposable, so they stop when
 * the view model is disposed.
 */
using System.Reactive.Linq;
using AtFormula;
using AtFormula.Metadata;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels;

public class CvTypeSummaryOptionViewModel : GeneralWidgetOptionViewModel<CvTypeSummaryOption>,
    IDisabledDataSourceWidgetOptionViewModel
{
    public CvTypeSummaryOptionViewModel(CvTypeSummaryOption option) : base(option)
    {
        // Each of the four bindings works the same way; only the flag it mirrors differs.
        IsShowDiffOnlyCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(x => x.IsShowDiffOnlyCheckBoxShown)
            .AddTo(CompositeDisposable);
        IsFilterGeometryCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(x => x.IsFilterGeometryCheckBoxShown)
            .AddTo(CompositeDisposable);
        IsFilterPMICheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(x => x.IsFilterPMICheckBoxShown)
            .AddTo(CompositeDisposable);
        IsFilterAttributesCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(x => x.IsFilterAttributesCheckBoxShown)
            .AddTo(CompositeDisposable);
    }
    
    public ReactiveProperty<bool> IsShowDiffOnlyCheckBoxShown { get; }
    public ReactiveProperty<bool> IsFilterGeometryCheckBoxShown { get; }
    public ReactiveProperty<bool> IsFilterPMICheckBoxShown { get; }
    public ReactiveProperty<bool> IsFilterAttributesCheckBoxShown { get; }
}
