/*
 * Edits a notes list widget's options: two PMI flags, a target 3D view, and a set of filters. The
 * 3D view candidates are rebuilt whenever data model sources or widget placeholder names change,
 * or the collections themselves change. The selected view is then re-checked against the flags and
 * candidates. The target is required only while at least one flag is on, so flag changes force its
 * validation again. Any error among the filters, target view or data source marks the whole option
 * as invalid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using AtFormula;
using Reactive.Bindings.Helpers;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    public class ListOptionViewModel : GeneralWidgetOptionViewModel<NotesListOption>
    {
        public ListOptionViewModel(NotesListOption model) : base(model)
        {
            // Both flags are two-way bound to the model's ListContents, so UI edits write straight
            // through.
            SelectPmiWhenSelectedInTarget = _model.ListContents.ToReactivePropertyAsSynchronized(x => x.SelectPmiWhenSelectedInTarget).AddTo(CompositeDisposable);
            HighlightSelectedPmiInTarget = _model.ListContents.ToReactivePropertyAsSynchronized(x => x.HighlightSelectedPmiInTarget).AddTo(CompositeDisposable);

            // Must exist before Update3dViewCandidates, which clears and fills it.
            Candidate3dViews = new ReactiveCollection<AtWidget>();
            var listWidget = _model.Widget;
            var widgets = AtFormula.AtFormula.Instance.Layout.Widgets;
            var dataModels = AtFormula.AtFormula.Instance.Metadata.DataModels;
            Update3dViewCandidates(listWidget, widgets);
            // Created after the flags because ValidateSelected3dView reads them;
            // SetValidateAttributeEx passes this instance so the validator can reach them.
            Selected3dView = _model.ListContents.ToReactivePropertyAsSynchronized(x => x.TargetWidget).SetValidateAttributeEx(() => Selected3dView, this).AddTo(CompositeDisposable);
            // A change to any data model's DataSourceId, or any add or remove, can change which 3D
            // views share the list's source.
            dataModels.ObserveElementPropertyChanged().Where(x => x.EventArgs.PropertyName == "DataSourceId")
                .Select(_ => Unit.Default)
                .Merge(dataModels.CollectionChangedAsObservable().Select(_ => Unit.Default))
                .Subscribe(_ =>
                {
                    Update3dViewCandidates(listWidget, widgets);
                    UpdateSelected3dView(_model.ListContents.TargetWidget);
                })
                .AddTo(CompositeDisposable);
            // Renaming or adding and removing widgets changes the candidate set or its order, so
            // the same refresh runs.
            widgets.ObserveElementPropertyChanged().Where(x => x.EventArgs.PropertyName == "PlaceholderName")
                .Select(_ => Unit.Default)
                .Merge(widgets.CollectionChangedAsObservable().Select(_ => Unit.Default))
                .Subscribe(_ =>
                {
                    Update3dViewCandidates(listWidget, widgets);
                    UpdateSelected3dView(_model.ListContents.TargetWidget);
                })
                .AddTo(CompositeDisposable);
            // The flags decide whether a target is needed, so the selection is re-evaluated and
            // revalidated; without ForceValidate a stale "required" error could stay.
            SelectPmiWhenSelectedInTarget.Subscribe(x =>
            {
                UpdateSelected3dView(_model.ListContents.TargetWidget);
                Selected3dView.ForceValidate();
            }).AddTo(CompositeDisposable);
            HighlightSelectedPmiInTarget.Subscribe(x =>
            {
                UpdateSelected3dView(_model.ListContents.TargetWidget);
                Selected3dView.ForceValidate();
            }).AddTo(CompositeDisposable);

            SelectedFilter = new ReactiveProperty<NotesListFilterVM>();
            // Priority filters are hidden here. Element view models come from VMPool and are not
            // disposed with the collection.
            FilterSettings = _model.Filters.ToFilteredReadOnlyObservableCollection(x => !(x.IsPriorityFilter)).ToReadOnlyReactiveCollection(filter => VMPool.Get<AtDataModel.Filter, NotesListFilterVM>(filter), disposeElement: false).AddTo(CompositeDisposable);

            AddFilter = new ReactiveCommand().AddTo(CompositeDisposable);
            AddFilter.Subscribe(() => _model.AddFilter());
            // Deleting is allowed only while a filter is selected, so SelectedFilter.Value is
            // non-null inside the handler.
            DeleteFilter = SelectedFilter.Select(x => x != null).ToReactiveCommand().AddTo(CompositeDisposable);
            DeleteFilter.Subscribe(() => _model.DeleteFilter(SelectedFilter.Value.Model));

            var selectableFilterTypes = AtEnumViewModel<FilterListType>.Values;
            SelectableFilterTypes = new ReactiveCollection<AtEnumViewModel<FilterListType>>().AddTo(CompositeDisposable);
            // The values are added through the collection's scheduler, not with a direct Add.
            SelectableFilterTypes.AddRangeOnScheduler(selectableFilterTypes);

            // Any of the three error streams being true marks the option as having errors.
            AddToHasErrors(FilterSettings.HasErrors().CombineLatest(Selected3dView.ObserveHasErrors, SelectedDataSource.ObserveHasErrors, (x,y,z)=>x||y||z));
        }

        /// <summary>
        /// Rebuilds the candidate list with 3D view widgets that share the list widget's data
        /// source, sorted by DisplayName.
        /// </summary>
        private void Update3dViewCandidates(AtWidget listWidget, ObservableCollection<AtWidget> widgets)
        {
            Candidate3dViews.Clear();

            // When the list has no data model or no source, the list stays empty after the Clear
            // above.
            if (listWidget.ReferDataModel()?.DataSourceId == null) 
                return;

            var list = new List<AtWidget>();
            foreach (var widget in widgets)
            {
                if (widget.Type != ActualWidgetType._3DView)
                    continue;

                var dataModel = widget.ReferDataModel();
                // A 3D view without a data model has a null source and never matches, because the
                // list's source is known to be non-null here.
                if (dataModel?.DataSourceId != listWidget.ReferDataModel().DataSourceId)
                    continue;

                list.Add(widget);
            }
            list = list.OrderBy(x => x.DisplayName).ToList();

            foreach (var w in list)
                Candidate3dViews.Add(w);
        }

        /// <summary>
        /// Keeps the target consistent with the flags and the current candidates.
        /// </summary>
        private void UpdateSelected3dView(AtWidget currentSelected3dView)
        {
            // With both flags off no target is needed, so any selection is cleared.
            if (!SelectPmiWhenSelectedInTarget.Value && !HighlightSelectedPmiInTarget.Value)
            {
                if (Selected3dView.Value != null)
                    Selected3dView.Value = null;

                return;
            }

            // A target that is still a candidate is kept.
            if (Candidate3dViews.Contains(currentSelected3dView))
                return;

            // Otherwise the first candidate by DisplayName is used, or null if there are none. For
            // example, with candidates [A, B] and a removed target C, A is selected.
            Selected3dView.Value = Candidate3dViews.FirstOrDefault();
        }

        public static readonly IReadOnlyDictionary<NotesListPropertyKey, string> PropertyKeyToDispNameMap
            = new Dictionary<NotesListPropertyKey, string>() 
            {
                { NotesListPropertyKey.Text, "Text" },
            };
        public static readonly IReadOnlyDictionary<string, NotesListPropertyKey> DispNameToPropertyKeyMap = PropertyKeyToDispNameMap.ToDictionary(x => x.Value, x => x.Key);
        /// <summary>
        /// Every NotesListPropertyKey must appear in the map above, or enumeration throws; names
        /// are returned sorted.
        /// </summary>
        public static IEnumerable<string> PropertyKeys => Enum.GetValues(typeof(NotesListPropertyKey)).Cast<NotesListPropertyKey>().Select(x=>PropertyKeyToDispNameMap[x]).OrderBy(x => x);

        public ReactiveProperty<bool> SelectPmiWhenSelectedInTarget { get; }
        public ReactiveProperty<bool> HighlightSelectedPmiInTarget { get; }

        [CustomValidation(typeof(ListOptionViewModel), nameof(ValidateSelected3dView))]
        public ReactiveProperty<AtWidget> Selected3dView { get; }
        /// <summary>
        /// Null is invalid only while either flag is on; any non-null widget passes.
        /// </summary>
        public static ValidationResult ValidateSelected3dView(AtWidget value, ValidationContext context)
        {
            var vm = context.ObjectInstance as ListOptionViewModel;
            if (value == null)
            {
                if (vm.SelectPmiWhenSelectedInTarget.Value || vm.HighlightSelectedPmiInTarget.Value)
                    return new ValidationResult("This field is required");
            }

            return ValidationResult.Success;
        }
        public ReactiveCollection<AtWidget> Candidate3dViews { get; protected set; }

        public ReadOnlyReactiveCollection<NotesListFilterVM> FilterSettings { get; protected set; }
        public ReactiveProperty<NotesListFilterVM> SelectedFilter { get; }
        public ReactiveCommand AddFilter { get; }
        public ReactiveCommand DeleteFilter { get; }

        public ReactiveCollection<AtEnumViewModel<FilterListType>> SelectableFilterTypes { get; }

        /// <summary>
        /// Uses the raw enum names, sorted alphabetically, unlike the display-name maps.
        /// </summary>
        public static IEnumerable<string> FilterTypesInStrings => Enum.GetValues(typeof(FilterListType)).Cast<FilterListType>().Select(x => x.ToString()).OrderBy(x => x);
    }
}
