/*
 * Builds the view models behind a widget's option panel: a data-source picker validated against
 * the widget's allowed data source types and, for table widgets, editable column and filter lists
 * with add, delete and move commands. Model values flow in through two-way synchronized reactive
 * properties. Commands call methods on the option model, and the synchronized column and filter
 * collections follow those model changes. Column, filter and candidate view models come from
 * VMPool or a supplied factory, and these collections are built with disposeElement false. Each
 * error observable is merged into the base class's HasErrors.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Reactive.Bindings.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace AtUI.Pages.ViewModels
{
    // SelectedDataSource が AtDataSourceViewModel で
    // それが SelectedDataSourceType に合っているかのバリデーション
    class DataSourceValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// Checks run in order. Options with no view model, a disabled data source, or the
        /// user-attribute table pass, and so does the trigger-action entry. A missing value or one
        /// that is not a data-source view model fails only when the widget lists allowed types. A
        /// chosen source fails if its type isn't among them.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext context)
        {
            var vm = context.ObjectInstance as IWidgetOptionViewModel;

            if (vm == null || vm is IDisabledDataSourceWidgetOptionViewModel)
                return ValidationResult.Success;

            if (vm is UserAttributeTableOptionViewModel)
                return ValidationResult.Success;

            if (value == ComboBoxItem.ByTriggerAction)
                return ValidationResult.Success;

            var avm = value as AtDataSourceViewModel;

            if (avm == null)
            {
                // Example: a widget whose Info lists no data source types accepts an empty
                // selection, while one listing any type reports it as required.
                if (vm.Model.Info.DataSourceTypes.Any())
                    return new ValidationResult("This field is required");
                else
                    return ValidationResult.Success;
            }

            if (!vm.Model.Info.DataSourceTypes.Contains(avm.DataSourceType.Value.Value))
                return new ValidationResult("Invalid data source type");

            return ValidationResult.Success;
        }
    }

    // TriggerAction で使う
    // とりあえずデータソースは持ちたくないだけ
    public class DummyWidgetOptionViewModel : AtUIViewModel, IWidgetOptionViewModel
    {
        public IWidgetOption Model => null;
    }

    public abstract class WidgetOptionViewModel<T> : AtUIViewModel, IWidgetOptionViewModel
        where T : IWidgetOption
    {
        protected T _model;
        public WidgetOptionViewModel(T model)
        {
            _model = model;
        }
        public IWidgetOption Model => _model;
    }

    public class GeneralWidgetOptionViewModel<T> : WidgetOptionViewModel<T>
        where T : IWidgetOption, INotifyPropertyChanged
    {
        [DataSourceValidation]
        public ReactiveProperty<object> SelectedDataSource { get; }

        public ReadOnlyReactiveCollection<object> DataSourceCandidates { get; protected set; }

        public GeneralWidgetOptionViewModel(T model) : base(model)
        {
            // From model to view, the combo shows the ByTriggerAction entry when the widget runs
            // by trigger action, and otherwise the pooled view model of the model's data source.
            // From view to model, the trigger-action flag is set from whether that entry was
            // chosen. The model then receives the chosen source's model, or null for that entry or
            // no selection.
            SelectedDataSource =
                    model.ToReactivePropertyAsSynchronized(
                        x => x.DataSource,
                        x =>
                        {
                            if (model.Widget.ByTriggerAction)
                                return ComboBoxItem.ByTriggerAction;
                            else
                                return (object)VMPool.Get<AtDataSource, AtDataSourceViewModel>(x);
                        },
                        x =>
                        {
                            model.Widget.ByTriggerAction = x == ComboBoxItem.ByTriggerAction;
                            return (x as AtDataSourceViewModel)?.Model;
                        }).
                    SetValidateAttributeEx(() => SelectedDataSource, this).
                    AddTo(CompositeDisposable);

            // Candidates are a live filtered view of the formula's data sources that keeps only
            // types the widget accepts. They are projected to pooled view models that this
            // collection leaves undisposed.
            DataSourceCandidates =
                Formula.Metadata.DataSources.ToFilteredReadOnlyObservableCollection(x => model.Info.DataSourceTypes.Contains(x.Type)).
                    ToReadOnlyReactiveCollection<AtDataSource, object>(x => VMPool.Get<AtDataSource, AtDataSourceViewModel>(x), disposeElement: false).
                    AddTo(CompositeDisposable);

            AddToHasErrors(SelectedDataSource.ObserveHasErrors);
        }
    }

    public class TableWidgetOptionViewModel<T, TColumn, TFilter> : GeneralWidgetOptionViewModel<T>
        where T : class, ITableWidgetOption, INotifyPropertyChanged
        where TColumn : ColumnViewModel
        where TFilter : TableFilterViewModel
    {
        public AtReadOnlyReactiveCollection<TColumn> ColumnSettings { get; protected set; }

        public ReactiveProperty<TColumn> SelectedColumn { get; }
        public ReactiveCommand Add { get; }
        public ReactiveCommand Delete { get; }
        public ReactiveCommand<bool> Move { get; }

        public AtReadOnlyReactiveCollection<TFilter> FilterSettings { get; protected set; }
        public IFilteredReadOnlyObservableCollection<TFilter> GeneralFilterSettings { get; protected set; }
        public IFilteredReadOnlyObservableCollection<TFilter> PMITypeFilterSettings { get; protected set; }
        public ReactiveProperty<TFilter> SelectedFilter { get; }
        public ReactiveCommand AddFilter { get; }
        public ReactiveCommand DeleteFilter { get; }
        public ReactiveCollection<AtEnumViewModel<FilterListType>> SelectableFilterTypes { get; }
        /// <summary>
        /// Names of every FilterListType value, sorted as strings rather than by numeric value.
        /// </summary>
        public static IEnumerable<string> FilterTypesInStrings
        {
            get
            {
                return
                    Enum.GetValues(typeof(FilterListType)).
                    Cast<FilterListType>().
                    Select(x => x.ToString()).
                    OrderBy(x => x);
            }
        }


        /// <summary>
        /// Column view models come from the caller's modelToVM, so each table type picks its own
        /// column class; filters always come from VMPool instead.
        /// </summary>
        public TableWidgetOptionViewModel(T model, Func<AtWidget.Column, TColumn> modelToVM) : base(model)
        {
            SelectedColumn = new ReactiveProperty<TColumn>();
            SelectedFilter = new ReactiveProperty<TFilter>();
            ColumnSettings =
                model.Columns.
                    ToAtReadOnlyReactiveCollection(modelToVM, disposeElement: false).
                    AddTo(CompositeDisposable);

            Add =
                new ReactiveCommand().
                    AddTo(CompositeDisposable);

            Add.
                Subscribe(() => _model.AddColumn());

            // Delete and Move are enabled only while a column is selected, so their handlers can
            // read SelectedColumn.Value.Model; Move's bool argument is passed on as the up flag.
            Delete =
                SelectedColumn.
                    Select(x => x != null).
                    ToReactiveCommand().
                    AddTo(CompositeDisposable);

            Delete.
                Subscribe(() => _model.DeleteColumn(SelectedColumn.Value.Model));

            Move =
                SelectedColumn.
                    Select(x => x != null).
                    ToReactiveCommand<bool>().
                    AddTo(CompositeDisposable);

            Move.
                Subscribe(up => _model.MoveColumn(SelectedColumn.Value.Model, up));

            FilterSettings =
                model.Filters.
                    ToAtReadOnlyReactiveCollection(filter => VMPool.Get<AtDataModel.Filter, TFilter>(filter), disposeElement: false).
                    AddTo(CompositeDisposable);

            // Filters are split into two live views by IsPriorityFilter, non-priority ones here
            // and priority ones in PMITypeFilterSettings, so each filter appears in exactly one of
            // them.
            GeneralFilterSettings =
                FilterSettings.
                    ToFilteredReadOnlyObservableCollection(x => !(x._model.IsPriorityFilter));

            PMITypeFilterSettings =
                FilterSettings.
                    ToFilteredReadOnlyObservableCollection(x => x._model.IsPriorityFilter);

            AddFilter =
                            new ReactiveCommand().
                                AddTo(CompositeDisposable);

            AddFilter.
                Subscribe(() => _model.AddFilter());

            // Like Delete, DeleteFilter is enabled only while a filter is selected, which its
            // handler relies on.
            DeleteFilter =
                SelectedFilter.
                    Select(x => x != null).
                    ToReactiveCommand().
                    AddTo(CompositeDisposable);

            DeleteFilter.
                Subscribe(() => _model.DeleteFilter(SelectedFilter.Value.Model));

            var selectableFilterTypes = AtEnumViewModel<FilterListType>.Values;

            // The selectable filter types are copied from AtEnumViewModel's Values, through the
            // scheduler, into a collection this view model owns.
            SelectableFilterTypes =
                new ReactiveCollection<AtEnumViewModel<FilterListType>>().
                    AddTo(CompositeDisposable);

            SelectableFilterTypes.
                AddRangeOnScheduler(selectableFilterTypes);

            // HasErrors is true while any column, any filter or the data source selection has
            // errors; CombineLatest emits only once each of the three sources has produced a
            // value.
            AddToHasErrors(ColumnSettings.
                                HasErrors().
                                    CombineLatest(FilterSettings.HasErrors(), SelectedDataSource.ObserveHasErrors, (x, y, z) => x || y || z));

            // A table model with no columns gets one during construction, so a new panel starts
            // with at least one column.
            if (_model.Columns.Count == 0)
            {
                _model.AddColumn();
            }
        }
    }
}
