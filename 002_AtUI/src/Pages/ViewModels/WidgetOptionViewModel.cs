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
        protected override ValidationResult IsValid(object value, ValidationContext context)
        {
            var vm = context.ObjectInstance as IWidgetOptionViewModel;

            if (vm == null || vm is IDisabledDataSourceWidgetOptionViewModel)
                return ValidationResult.Success;

            if (vm == null || vm is UserAttributeTableOptionViewModel)
                return ValidationResult.Success;

            if (value == (object)ComboBoxItem.ByTriggerAction)
                return ValidationResult.Success;

            var avm = value as AtDataSourceViewModel;

            if (avm == null)
            {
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
            SelectedDataSource =
                    model.ToReactivePropertyAsSynchronized(
                        x => ((IWidgetOption)x).DataSource,
                        x =>
                        {
                            if (model.Widget.ByTriggerAction)
                                return ComboBoxItem.ByTriggerAction;
                            else
                                return (object)VMPool.Get<AtDataSource, AtDataSourceViewModel>(x);
                        },
                        x =>
                        {
                            model.Widget.ByTriggerAction = x == (object)ComboBoxItem.ByTriggerAction;
                            return (x as AtDataSourceViewModel)?.Model;
                        }).
                    SetValidateAttributeEx(() => SelectedDataSource, this).
                    AddTo(CompositeDisposable);

            DataSourceCandidates =
                Formula.Metadata.DataSources.ToFilteredReadOnlyObservableCollection(x => model.Info.DataSourceTypes.Contains(x.Type)).
                    ToReadOnlyReactiveCollection<AtDataSource, object>(x => VMPool.Get<AtDataSource, AtDataSourceViewModel>(x), disposeElement: false).
                    AddTo(CompositeDisposable);

            AddToHasErrors(SelectedDataSource.ObserveHasErrors);
        }
    }

    public class TableWidgetOptionViewModel<T, U, TF> : GeneralWidgetOptionViewModel<T>
        where T : class, ITableWidgetOption, INotifyPropertyChanged
        where U : ColumnViewModel
        where TF : TableFilterViewModel
    {
        public AtReadOnlyReactiveCollection<U> ColumnSettings { get; protected set; }

        public ReactiveProperty<U> SelectedColumn { get; }
        public ReactiveCommand Add { get; }
        public ReactiveCommand Delete { get; }
        public ReactiveCommand<bool> Move { get; }

        public AtReadOnlyReactiveCollection<TF> FilterSettings { get; protected set; }
        public IFilteredReadOnlyObservableCollection<TF> GeneralFilterSettings { get; protected set; }
        public IFilteredReadOnlyObservableCollection<TF> PMITypeFilterSettings { get; protected set; }
        public ReactiveProperty<TF> SelectedFilter { get; }
        public ReactiveCommand AddFilter { get; }
        public ReactiveCommand DeleteFilter { get; }
        public ReactiveCollection<AtEnumViewModel<FilterListType>> SelectableFilterTypes { get; }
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


        public TableWidgetOptionViewModel(T model, Func<AtWidget.Column, U> modelToVM) : base(model)
        {
            SelectedColumn = new ReactiveProperty<U>();
            SelectedFilter = new ReactiveProperty<TF>();
            ColumnSettings =
                model.Columns.
                    ToAtReadOnlyReactiveCollection(modelToVM, disposeElement: false).
                    AddTo(CompositeDisposable);

            Add =
                new ReactiveCommand().
                    AddTo(CompositeDisposable);

            Add.
                Subscribe(() => ((T)Model).AddColumn());

            Delete =
                SelectedColumn.
                    Select(x => x != null).
                    ToReactiveCommand().
                    AddTo(CompositeDisposable);

            Delete.
                Subscribe(() => ((T)Model).DeleteColumn(SelectedColumn.Value.Model));

            Move =
                SelectedColumn.
                    Select(x => x != null).
                    ToReactiveCommand<bool>().
                    AddTo(CompositeDisposable);

            Move.
                Subscribe(up => ((T)Model).MoveColumn(SelectedColumn.Value.Model, up));

            FilterSettings =
                model.Filters.
                    ToAtReadOnlyReactiveCollection(filter => VMPool.Get<AtDataModel.Filter, TF>(filter), disposeElement: false).
                    AddTo(CompositeDisposable);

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
                Subscribe(() => ((T)Model).AddFilter());

            DeleteFilter =
                SelectedFilter.
                    Select(x => x != null).
                    ToReactiveCommand().
                    AddTo(CompositeDisposable);

            DeleteFilter.
                Subscribe(() => ((T)Model).DeleteFilter(SelectedFilter.Value.Model));

            var list = AtEnumViewModel<FilterListType>.Values;

            SelectableFilterTypes =
                new ReactiveCollection<AtEnumViewModel<FilterListType>>().
                    AddTo(CompositeDisposable);

            SelectableFilterTypes.
                AddRangeOnScheduler(list);

            AddToHasErrors(AtReactive.
                                HasErrors(ColumnSettings).
                                    CombineLatest(AtReactive.HasErrors(FilterSettings), SelectedDataSource.ObserveHasErrors, (x, y, z) => x || y || z));

            if ((Model as T).Columns.Count == 0)
            {
                (Model as T).AddColumn();
            }
        }
    }
}
