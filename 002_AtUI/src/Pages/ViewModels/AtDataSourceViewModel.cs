/*
 * Wraps one AtDataSource and keeps its Id, type, encoding, attachment flag and description in
 * two-way sync with the model. Id is revalidated whenever any data source's Id changes or the
 * collection changes, so duplicate errors appear and clear on every affected row together. Moves
 * of the type into or out of CvResult are published as two separate events. The selectable type
 * list is recomputed on each drop-down open and hides CvResult once another data source has it.
 * Only Id and type validation feed HasErrors.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// データソースのビューモデル
    /// </summary>
    public class AtDataSourceViewModel : AtUIViewModel
    {
        /// <summary>
        /// Both subjects fire only on a transition detected by the Pairwise subscription below;
        /// outside code sees them read-only through the OnChangeType properties.
        /// </summary>
        private readonly Subject<Unit> _onChangeTypeToCVResult = new Subject<Unit>();
        private readonly Subject<Unit> _onChangeTypeFromCVResult = new Subject<Unit>();

        public AtDataSourceViewModel(AtDataSource model)
        {
            Model = model;

            Id = model.ToReactivePropertyAsSynchronized(x => x.Id)
                .SetValidateAttribute(() => Id)
                .AddTo(CompositeDisposable);
            // IsIdUnique counts matches across all data sources, so this Id's validity can change
            // without this property changing. For example, with two sources both named "A", each
            // shows an error; renaming one to "B" revalidates both and clears the error.
            Formula.Metadata.DataSources.ObserveElementPropertyChanged()
                .Where(x => x.EventArgs.PropertyName == nameof(AtDataSource.Id))
                .Select(_ => Unit.Default)
                .Merge(Formula.Metadata.DataSources.CollectionChangedAsObservable().Select(_ => Unit.Default))
                .Subscribe(_ => Id.ForceValidate())
                .AddTo(CompositeDisposable);

            // The model holds the raw enum. The converter maps it to the single shared
            // AtEnumViewModel for that value, so the selection matches an item in
            // SelectableDataSourceTypes by reference. The back converter writes Value.
            DataSourceType = model.ToReactivePropertyAsSynchronized(x => x.Type, x => AtEnumViewModel<DataSourceType>.Get(x), x => x.Value)
                .SetValidateAttribute(() => DataSourceType)
                .AddTo(CompositeDisposable);
            // Pairwise starts emitting at the second value, so the initial type raises neither
            // event. ENF→CvResult raises the "to" event, CvResult→CSV raises the "from" event, and
            // CSV→Image raises neither.
            DataSourceType.Pairwise()
                .Subscribe(x =>
                {
                    if (x.NewItem.Value == AtFormula.DataSourceType.CvResult && x.OldItem.Value != AtFormula.DataSourceType.CvResult)
                    {
                        _onChangeTypeToCVResult.OnNext(Unit.Default);
                    }
                    else if (x.OldItem.Value == AtFormula.DataSourceType.CvResult && x.NewItem.Value != AtFormula.DataSourceType.CvResult)
                    {
                        _onChangeTypeFromCVResult.OnNext(Unit.Default);
                    }
                })
                .AddTo(CompositeDisposable);

            SelectableDataSourceTypes = new ReactiveCollection<AtEnumViewModel<DataSourceType>>().AddTo(CompositeDisposable);
            DropDownOpen = new ReactiveCommand().AddTo(CompositeDisposable);
            DropDownOpen.Subscribe(() =>
            {
                // CV結果のウィジェットは各1つのため、CV結果のデータソースも1つまで
                var usedByOther = Formula.Metadata.DataSources.Any(x => x != Model && x.Type == AtFormula.DataSourceType.CvResult);
                // Values is in enum order, so allowed is too; when another source uses CvResult,
                // only CvResult and its alias entry drop out.
                var allowed = AtEnumViewModel<DataSourceType>.Values.Where(x => !usedByOther || x.Value != AtFormula.DataSourceType.CvResult).ToList();
                // 選択中の種類は残したまま、選べない種類だけを外す
                foreach (var type in SelectableDataSourceTypes.Except(allowed).ToList())
                {
                    SelectableDataSourceTypes.Remove(type);
                }
                foreach (var type in allowed.Where(x => !SelectableDataSourceTypes.Contains(x)))
                {
                    // After the removals the collection is an ordered subset of allowed. Inserting
                    // the missing items in ascending order therefore puts each at its final index.
                    // For example, [ENF, CSV, Image, Others] gets CvResult inserted at index 3.
                    SelectableDataSourceTypes.Insert(allowed.IndexOf(type), type);
                }
            }).AddTo(CompositeDisposable);
            // Runs once at construction so the list is filled before the first drop-down opens;
            // this needs SelectableDataSourceTypes to exist already.
            DropDownOpen.Execute();

            // Synchronised by encoding name. A null item writes a null name back to the model.
            Encoding = model.ToReactivePropertyAsSynchronized(x => x.Encoding, x => AtDataSourcePageViewModel.GetEncodingItem(x), x => x?.Name)
                .AddTo(CompositeDisposable);
            Attachment = model.ToReactivePropertyAsSynchronized(x => x.Attachment).AddTo(CompositeDisposable);
            Description = model.ToReactivePropertyAsSynchronized(x => x.Description).AddTo(CompositeDisposable);

            AddToHasErrors(new[] { Id.ObserveHasErrors, DataSourceType.ObserveHasErrors });
        }

        public AtDataSource Model { get; }

        [Required(ErrorMessage = "This field is required")]
        [CustomValidation(typeof(AtDataSourceViewModel), nameof(IsIdUnique))]
        public ReactiveProperty<string> Id { get; }

        public static ValidationResult IsIdUnique(string value, ValidationContext context)
        {
            // The limit is one match, not zero, because the source being validated is itself in
            // the collection. A second source with the same Id fails.
            return IsUnique(value, new Func<string, bool>[] { x => AtFormula.AtFormula.Instance.Metadata.DataSources.Count(y => y.Id == x) <= 1 }, "This field must be unique");
        }

        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<AtEnumViewModel<DataSourceType>> DataSourceType { get; }

        public ReactiveCollection<AtEnumViewModel<DataSourceType>> SelectableDataSourceTypes { get; }

        public ReactiveCommand DropDownOpen { get; }

        public IObservable<Unit> OnChangeTypeToCVResult => _onChangeTypeToCVResult;

        public IObservable<Unit> OnChangeTypeFromCVResult => _onChangeTypeFromCVResult;

        public ReactiveProperty<AtDataSourcePageViewModel.EncodingItem> Encoding { get; }

        public ReactiveProperty<bool> Attachment { get; }

        public ReactiveProperty<string> Description { get; }
    }
}
