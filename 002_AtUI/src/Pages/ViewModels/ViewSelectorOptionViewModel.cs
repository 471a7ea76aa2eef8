/*
 * Edits the options of a view selector widget by exposing its model's settings as reactive
 * properties kept in sync with that model. The constructor links four boolean flags and the target
 * 3D view two-way to the model's contents. It also builds a filter list from the model's filters,
 * with commands to add or delete filters, and fills a list of eligible 3D views. Changes to data
 * models' DataSourceId or widgets' PlaceholderName, and changes to the membership of either
 * collection, rebuild the candidate list and then reset the selection if it dropped out. Overall
 * error state combines filter, target-view and data-source errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;
using AtFormula;
using AtFormula.Metadata;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unit = System.Reactive.Unit;

namespace AtUI.Pages.ViewModels
{
    public class ViewSelectorOptionViewModel
        : GeneralWidgetOptionViewModel<ViewSelectorOption>
    {
        /// <summary>
        /// Maps each property key to its display text. PropertyKeys indexes this map for every enum
        /// value, so an enum member without an entry here throws KeyNotFoundException when
        /// PropertyKeys is enumerated.
        /// </summary>
        public static readonly IReadOnlyDictionary<ViewSelectorPropertyKey, string> PropertyKeyToDispNameMap =
            new Dictionary<ViewSelectorPropertyKey, string>
            {
                {ViewSelectorPropertyKey.Name, "Name"},
            };

        /// <summary>
        /// Reverse lookup built from the map above; ToDictionary throws if two keys share a display
        /// name.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, ViewSelectorPropertyKey> DispNameToPropertyKeyMap =
            PropertyKeyToDispNameMap.ToDictionary(x => x.Value, x => x.Key);

        /// <summary>
        /// Recomputed on every access, and yields display names in alphabetical order rather than
        /// enum order.
        /// </summary>
        public static IEnumerable<string> PropertyKeys =>
            Enum.GetValues(typeof(ViewSelectorPropertyKey))
                .Cast<ViewSelectorPropertyKey>()
                .Select(x => PropertyKeyToDispNameMap[x])
                .OrderBy(x => x);


        public ReactiveProperty<bool> FilteringEnabled { get; }

        public ReactiveProperty<bool> PrintingEnabled { get; }

        public ReactiveProperty<bool> ShiftLbcToHide { get; }

        public ReactiveProperty<bool> ShowViewOwnerName { get; }

        [CustomValidation(typeof(ViewSelectorOptionViewModel), nameof(ValidateSelected3dView))]
        public ReactiveProperty<AtWidget> Selected3dView { get; }

        /// <summary>
        /// Called through the CustomValidation attribute above. Null is the only failing value, so
        /// any widget passes, even one that is not among the candidates.
        /// </summary>
        public static ValidationResult ValidateSelected3dView(AtWidget value, ValidationContext context)
        {
            return value == null
                ? new ValidationResult("This field is required")
                : ValidationResult.Success;
        }

        public ReactiveCollection<AtWidget> Candidate3dViews { get; protected set; }

        public AtReadOnlyReactiveCollection<ViewSelectorFilterVM> FilterSettings { get; protected set; }

        public ReactiveProperty<ViewSelectorFilterVM> SelectedFilter { get; }

        public ReactiveCommand AddFilter { get; }

        public ReactiveCommand DeleteFilter { get; }

        public ReactiveCollection<AtEnumViewModel<FilterListType>> SelectableFilterTypes { get; }

        public static IEnumerable<string> FilterTypesInStrings =>
            Enum.GetValues(typeof(FilterListType))
                .Cast<FilterListType>()
                .Select(x => x.ToString())
                .OrderBy(x => x);

        public ViewSelectorOptionViewModel(ViewSelectorOption model)
            : base(model)
        {
            // Each synchronized property writes edits back to the model contents and picks up the
            // model's change notifications. Adding it to CompositeDisposable ends that link when
            // the view model is disposed.
            FilteringEnabled = _model.ViewSelectorContents.ToReactivePropertyAsSynchronized(x => x.FilteringEnabled)
                                     .AddTo(CompositeDisposable);
            PrintingEnabled = _model.ViewSelectorContents.ToReactivePropertyAsSynchronized(x => x.PrintingEnabled)
                                    .AddTo(CompositeDisposable);
            ShiftLbcToHide = _model.ViewSelectorContents.ToReactivePropertyAsSynchronized(x => x.ShiftLbcToHide)
                                   .AddTo(CompositeDisposable);
            ShowViewOwnerName = _model.ViewSelectorContents.ToReactivePropertyAsSynchronized(x => x.ShowViewOwnerName)
                                      .AddTo(CompositeDisposable);

            Candidate3dViews = new ReactiveCollection<AtWidget>();
            var selector = _model.Widget;
            var formula = AtFormula.AtFormula.Instance;
            var widgets = formula.Layout.Widgets;
            var dataModels = formula.Metadata.DataModels;
            // The candidates are filled before Selected3dView exists, so this first pass leaves
            // the selection alone and keeps the stored target even if it is not a candidate.
            Update3dViewCandidates(selector, widgets);

            Selected3dView = _model.ViewSelectorContents.ToReactivePropertyAsSynchronized(x => x.TargetWidget)
                                   .SetValidateAttributeEx(() => Selected3dView, this)
                                   .AddTo(CompositeDisposable);

            // A refresh runs only when a data model's DataSourceId changes or the data model
            // collection itself changes; other property changes are filtered out.
            dataModels.ObserveElementPropertyChanged()
                      .Where(x => x.EventArgs.PropertyName == nameof(x.Sender.DataSourceId))
                      .Select(_ => Unit.Default)
                      .Merge(dataModels.CollectionChangedAsObservable().Select(_ => Unit.Default))
                      .Subscribe(_ =>
                       {
                           Update3dViewCandidates(selector, widgets);
                           // Runs after the rebuild so that the Contains check sees the new
                           // candidates.
                           UpdateSelected3dView(_model.ViewSelectorContents.TargetWidget);
                       }).AddTo(CompositeDisposable);

            // Same refresh for widgets, triggered only by PlaceholderName changes or by changes to
            // the widget collection.
            widgets.ObserveElementPropertyChanged()
                   .Where(x => x.EventArgs.PropertyName == nameof(x.Sender.PlaceholderName))
                   .Select(_ => Unit.Default)
                   .Merge(widgets.CollectionChangedAsObservable().Select(_ => Unit.Default))
                   .Subscribe(_ =>
                    {
                        Update3dViewCandidates(selector, widgets);
                        UpdateSelected3dView(_model.ViewSelectorContents.TargetWidget);
                    }).AddTo(CompositeDisposable);

            SelectedFilter = new ReactiveProperty<ViewSelectorFilterVM>();

            // Elements come from VMPool with disposeElement set to false, so disposing this
            // collection does not dispose the pooled filter view models.
            FilterSettings =
                _model.Filters.ToAtReadOnlyReactiveCollection(filter => VMPool.Get<AtDataModel.Filter, ViewSelectorFilterVM>(filter), disposeElement: false)
                      .AddTo(CompositeDisposable);

            AddFilter = new ReactiveCommand().AddTo(CompositeDisposable);
            AddFilter.Subscribe(() => _model.AddFilter());

            // The command is enabled only while a filter is selected.
            DeleteFilter = SelectedFilter
                           .Select(x => x != null)
                           .ToReactiveCommand(true)
                           .AddTo(CompositeDisposable);
            // Reads SelectedFilter.Value when the command executes and relies on the enabled state
            // for it to be non-null.
            DeleteFilter.Subscribe(() => _model.DeleteFilter(SelectedFilter.Value.Model));

            var selectableFilterTypes = AtEnumViewModel<FilterListType>.Values;
            SelectableFilterTypes = new ReactiveCollection<AtEnumViewModel<FilterListType>>()
                                        .AddTo(CompositeDisposable);
            // Items are added through the collection's scheduler rather than directly.
            SelectableFilterTypes.AddRangeOnScheduler(selectableFilterTypes);

            AddToHasErrors(
                FilterSettings.HasErrors()
                              .CombineLatest(Selected3dView.ObserveHasErrors, SelectedDataSource.ObserveHasErrors, (x, y, z) => x || y || z));
        }

        void Update3dViewCandidates(AtWidget selector, ObservableCollection<AtWidget> widgets)
        {
            // Cleared first, so a selector with no data source ends up with no candidates.
            Candidate3dViews.Clear();

            var selectorData = selector.ReferDataModel();
            // Both a selector with no referred data model and one whose DataSourceId is null stop
            // here.
            if (selectorData?.DataSourceId == null)
            {
                return;
            }

            var candidates = new List<AtWidget>();
            foreach (var w in widgets)
            {
                var view3dData = w.ReferDataModel();
                // Keeps only 3D view widgets whose data model has the selector's DataSourceId. A
                // 3D view with no data model yields null, which never equals the selector's
                // non-null id.
                if (w.Type == ActualWidgetType.Atten3dView)
                {
                    if (view3dData?.DataSourceId == selectorData.DataSourceId)
                    {
                        candidates.Add(w);
                    }
                }
            }

            // Sorted by display name before being added, so the list appears in alphabetical
            // order.
            candidates = candidates.OrderBy(x => x.DisplayName).ToList();
            foreach (var w in candidates)
            {
                Candidate3dViews.Add(w);
            }
        }

        void UpdateSelected3dView(AtWidget currentSelected3dView)
        {
            // If the current target is still a candidate, nothing changes. Otherwise the first
            // candidate is chosen, or null when the list is empty, which then fails the
            // required-field validation.
            if (Candidate3dViews.Contains(currentSelected3dView))
            {
                return;
            }

            Selected3dView.Value = Candidate3dViews.FirstOrDefault();
        }
    }
}
