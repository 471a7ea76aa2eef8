/*
 * Wraps a table column model in view-model properties that stay two-way synchronized with it, and
 * validates column widths as a group. Each width must be a positive number or "*". The widths of
 * all columns in one table must sum to exactly 100, or to at most 100 when any column is "*". One
 * column's width changes every sibling's result, so a change to any width or to the column list
 * forces every column's Size to revalidate. Siblings are found through the subclass's GetColumnVM
 * lookup. The CSV subclass adds key properties whose edits also overwrite the PDF header name.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;

namespace AtUI.Pages.ViewModels
{
    public abstract class ColumnViewModel : AtUIViewModel
    {
        internal AtWidget.Column _model;
        private bool _isSelected = false;
        /// <summary>
        /// Subclasses return the view model of a sibling column so group validation can reach its
        /// Size property; both concrete classes look it up in VMPool by column.
        /// </summary>
        protected abstract ColumnViewModel GetColumnVM(AtWidget.Column column);

        public AtWidget.Column Model { get { return _model; } }

        public ColumnViewModel(AtWidget.Column column)
        {
            _model = column;
            ObjectKey =
                column.
                    ToReactivePropertyAsSynchronized(x => x.ObjectKey).
                    AddTo(CompositeDisposable);

            // Changes to ObjectKey and HeaderNamePDF both raise DisplayName, because the
            // subclasses build that text from these two values.
            ObjectKey.
                Subscribe(_ => OnPropertyChanged(nameof(DisplayName))).
                AddTo(CompositeDisposable);

            HeaderNamePDF =
                column.ToReactivePropertyAsSynchronized(x => x.Title).
                    SetValidateAttribute(() => HeaderNamePDF).
                    AddTo(CompositeDisposable);

            ShowInfoIcon =
                column.ToReactivePropertyAsSynchronized(x => x.ShowInfo).
                    AddTo(CompositeDisposable);

            HeaderNamePDF.
                Subscribe(_ => OnPropertyChanged("DisplayName")).
                AddTo(CompositeDisposable);

            // This instance is supplied here, and ValidateColumnSize reads the validation
            // context's ObjectInstance as a ColumnViewModel to reach the model and its sibling
            // columns.
            Size =
                column.ToReactivePropertyAsSynchronized(x => x.Size).
                    SetValidateAttributeEx(() => Size, this).
                    AddTo(CompositeDisposable);

            // This watches the model's Size rather than the property, so width writes from any
            // source trigger revalidation of all columns; false skips the current value, so
            // nothing revalidates during construction.
            column.
                ObserveProperty(x => x.Size, false).
                Subscribe(_ => ValidateAllColumnSize()).
                AddTo(CompositeDisposable);

            // Adding or removing a column changes the total, so the column collection's
            // CollectionChanged event also revalidates every column.
            Observable.
                FromEventPattern(column.TableContents.Columns, nameof(column.TableContents.Columns.CollectionChanged)).
                Subscribe(_ => ValidateAllColumnSize()).
                AddTo(CompositeDisposable);

            AddToHasErrors(Size.ObserveHasErrors);
        }

        /// <summary>
        /// Parses a width; unparsable text, "*", zero and negatives all become 0 and so add nothing
        /// to a total. For example, "12.5" gives 12.5 and "-3" gives 0.
        /// </summary>
        static double ToNumber(string x)
        {
            double result;
            return
                (double.TryParse(x, out result) && !(result <= 0)) ? result : 0.0;
        }

        private void ValidateAllColumnSize()
        {
            // ToList takes a snapshot of the column list, and ForceValidate on each column,
            // including this one, reruns ValidateColumnSize for it.
            _model.TableContents.Columns.ToList().
                ForEach(x => GetColumnVM(x).Size.ForceValidate());
        }

        public ReactiveProperty<string> ObjectKey { get; }
        public virtual string DisplayName { get; }

        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> HeaderNamePDF { get; }


        [CustomValidation(typeof(ColumnViewModel), nameof(ValidateColumnSize))]
        public ReactiveProperty<string> Size { get; }
        public ReactiveProperty<bool> ShowInfoIcon { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (value != _isSelected) { _isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
        }

        /// <summary>
        /// Checks run in order. "*" passes at once without touching the model. Any other value must
        /// parse to a positive number. It is then written into the model's Size, so the sum counts
        /// the candidate rather than the old width, and finally the table total is checked.
        /// </summary>
        public static ValidationResult ValidateColumnSize(string value, ValidationContext context)
        {
            if (value == "*")
                return ValidationResult.Success;

            if (ToNumber(value) <= 0)
                return new ValidationResult("Please enter a positive number or *");

            var cvm = context.ObjectInstance as ColumnViewModel;

            cvm._model.Size = value;

            var columns = cvm._model.TableContents.Columns;

            var total = Math.Round(columns.Select(x => ToNumber(x.Size)).Sum(), 9); // 小数の和の誤差を除く

            // Example: widths 30 and 70 give 100 and pass; 30 and 60 give 90 and fail; 30 and "*"
            // give 30 and pass; 80, 40 and "*" give 120 and fail.
            if (columns.Any(x => x.Size == "*"))
            {
                if (total > 100)
                {
                    return new ValidationResult("The total value of Width exceeds 100.");
                }
            }
            else
            {
                if (total != 100)
                    return new ValidationResult("The total value of Width is not 100.");
            }

            return ValidationResult.Success;
        }
    }

    public class CSVTableColumn : ColumnViewModel
    {       
        public CSVTableColumn(AtWidget.Column column) : base(column)
        {
            // HeaderNameCSV is bound to the model's ObjectKey, the same field as ObjectKey, so
            // both edit one value; each distinct change to it is then copied into HeaderNamePDF.
            HeaderNameCSV =
                column.ToReactivePropertyAsSynchronized(x => x.ObjectKey).
                    SetValidateAttribute(() => HeaderNameCSV).
                    AddTo(CompositeDisposable);

            HeaderNameCSV.
                ToReactivePropertyAsSynchronized(x => x.Value, ReactivePropertyMode.DistinctUntilChanged).
                Subscribe(x => HeaderNamePDF.Value = x).
                AddTo(CompositeDisposable);

            // PropertyKey is derived from ObjectKey through PropertyFromObjectKey. Edits to it are
            // written back into ObjectKey by the same conversion, or as null when blank or
            // whitespace.
            PropertyKey =
                ObjectKey.
                    Select(x => AtWidget.PropertyFromObjectKey(x)).
                        ToReactiveProperty().
                        SetValidateAttributeEx(() => PropertyKey, this).
                        AddTo(CompositeDisposable);

            PropertyKey.
                Subscribe(x =>
                {
                    if (!string.IsNullOrWhiteSpace(x))
                        ObjectKey.Value = AtWidget.PropertyFromObjectKey(x);
                    else
                        ObjectKey.Value = null;
                }).
                AddTo(CompositeDisposable);

            // Distinct PropertyKey changes also overwrite HeaderNamePDF, so choosing a key
            // replaces whatever PDF header was typed.
            PropertyKey.
                ToReactivePropertyAsSynchronized(x => x.Value, ReactivePropertyMode.DistinctUntilChanged).
                Subscribe(x => HeaderNamePDF.Value = x).
                AddTo(CompositeDisposable);

            AddToHasErrors(new List<IObservable<bool>> { HeaderNameCSV.ObserveHasErrors, HeaderNamePDF.ObserveHasErrors });
        }
        /// <summary>
        /// Example: header "Price" and key "price" give "Price (price)".
        /// </summary>
        public override string DisplayName => $"{HeaderNamePDF?.Value} ({ObjectKey.Value})";
        protected override ColumnViewModel GetColumnVM(AtWidget.Column column) => VMPool.Get<AtWidget.Column, CSVTableColumn>(column);

        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> HeaderNameCSV { get; }
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> PropertyKey { get; }
    }

    public class UserAttributeTableColumn : CSVTableColumn
    {
        public UserAttributeTableColumn(AtWidget.Column column) : base(column)
        {
        }
        public override string DisplayName
        {
            get
            {
                // Only a column whose key is exactly "key" is labelled "Name"; every other key
                // shows "Value", for example "Price (Value)".
                var label = ObjectKey.Value == "key" ? "Name" : "Value";
                return $"{HeaderNamePDF?.Value} ({label})";
            }
        }
        protected override ColumnViewModel GetColumnVM(AtWidget.Column column) => VMPool.Get<AtWidget.Column, UserAttributeTableColumn>(column);
    }
}
