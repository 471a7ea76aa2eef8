/*
 * Exposes four show/hide flags of the option's CvStubContents as reactive properties, so a view
 * can bind to them directly. Each property is synchronized two-way with its source flag: setting
 * it writes the flag, and a change to the flag updates the property. Each subscription is
 * registered in CompositeDisposable, so it is released when the view model is disposed.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    public class CvDiffSummariesOptionViewModel
        : GeneralWidgetOptionViewModel<CvDiffSummariesOption>
        , IDisabledDataSourceWidgetOptionViewModel
    {
        public CvDiffSummariesOptionViewModel(CvDiffSummariesOption option) : base(option)
        {
            // The view-side name differs from the source flag it mirrors, which is
            // IsPassFailShown.
            IsPassedFailedShown = option.CvStubContents
                .ToReactivePropertyAsSynchronized(x => x.IsPassFailShown)
                .AddTo(CompositeDisposable);

            IsNumGeometryShown = option.CvStubContents
                .ToReactivePropertyAsSynchronized(x => x.IsNumGeometryShown)
                .AddTo(CompositeDisposable);

            IsNumPMIShown = option.CvStubContents
                .ToReactivePropertyAsSynchronized(x => x.IsNumPMIShown)
                .AddTo(CompositeDisposable);

            IsNumAttributesShown = option.CvStubContents
                .ToReactivePropertyAsSynchronized(x => x.IsNumAttributesShown)
                .AddTo(CompositeDisposable);
        }

        public ReactiveProperty<bool> IsPassedFailedShown { get; }
        public ReactiveProperty<bool> IsNumGeometryShown { get; }
        public ReactiveProperty<bool> IsNumPMIShown { get; }
        public ReactiveProperty<bool> IsNumAttributesShown { get; }
    }
}
