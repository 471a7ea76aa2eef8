/*
 * Edits a user attribute table, which takes its rows from another table widget picked by the user.
 * The picked widget is kept in two-way sync with the table's TargetWidget, and a non-null pick
 * copies that widget's data source into the model. The candidates are the layout widgets displayed
 * as tables, sorted by display name. This list is rebuilt whenever widgets are added or removed or
 * change display type, and a pick that drops out of the list is replaced by the first candidate.
 * Column titles and info-icon flags are bound to the option's key and value columns.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using AtFormula;
using AtFormula.Metadata;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.ObjectModel;
using static AtFormula.AtWidget;

namespace AtUI.Pages.ViewModels
{
    public class UserAttributeTableOptionViewModel :
        TableWidgetOptionViewModel<UserAttributeTableOption, UserAttributeTableColumn, UserAttributeTableFilterVM>
    {
        /// <summary>
        /// PropertyKeys indexes this map once per enum value, so every enum value needs an entry
        /// here.
        /// </summary>
        public static readonly
            IReadOnlyDictionary<UserAttributeHeaderKey, string> PropertyKeyToDispNameMap =
                new Dictionary<UserAttributeHeaderKey, string>
                {
                    {UserAttributeHeaderKey.Key, "Key"},
                    {UserAttributeHeaderKey.Value, "Value"},
                };

        /// <summary>
        /// Built from the map above, so it must stay declared after that map, and its labels must
        /// stay unique, or static initialization throws.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, UserAttributeHeaderKey>
            DispNameToPropertyKeyMap =
                PropertyKeyToDispNameMap.ToDictionary(x => x.Value, x => x.Key);

        [CustomValidation(typeof(UserAttributeTableOptionViewModel), nameof(ValidateSelectedBomTable))]
        public ReactiveProperty<AtFormula.AtWidget> SelectedBomTable { get; }

        /// <summary>
        /// Used by the CustomValidation attribute above. Null is an error, and it is also what the
        /// selection becomes when there are no candidate tables.
        /// </summary>
        public static ValidationResult ValidateSelectedBomTable(AtFormula.AtWidget value,
                ValidationContext context)
        {
            if (value == null)
            {
                return new ValidationResult("This field is required");
            }

            return ValidationResult.Success;
        }

        public ReactiveCollection<AtFormula.AtWidget> CandidateBomTables { get; protected set; }

        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> HeaderNameOfAttributeKey { get; }

        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> HeaderNameOfAttributeValue { get; }

        public ReactiveProperty<bool> UserAttrTableKeyShowInfoIcon { get; }

        public ReactiveProperty<bool> UserAttrTableValueShowInfoIcon { get; }


        /// <summary>
        /// Returns the labels of all enum values, sorted; with Key and Value this yields "Key" then
        /// "Value". An enum member without a map entry makes enumeration throw
        /// KeyNotFoundException.
        /// </summary>
        public static IEnumerable<string> PropertyKeys =>
            Enum.GetValues(typeof(UserAttributeHeaderKey))
                .Cast<UserAttributeHeaderKey>()
                .Select(x => PropertyKeyToDispNameMap[x])
                .OrderBy(x => x);

        public UserAttributeTableOptionViewModel(UserAttributeTableOption option) : base(option,
            c => VMPool.Get<Column, UserAttributeTableColumn>(c))
        {
            CandidateBomTables = new ReactiveCollection<AtFormula.AtWidget>();
            var table = _model.Widget;
            var formula = AtFormula.AtFormula.Instance;
            var widgets = formula.Layout.Widgets;
            var dataModels = formula.Metadata.DataModels;
            // Created before the update calls below, because they write to its Value.
            SelectedBomTable = table.TableContents.ToReactivePropertyAsSynchronized(x => x.TargetWidget)
                    .SetValidateAttributeEx(() => SelectedBomTable, this)
                .AddTo(CompositeDisposable);
            // Subscribed before the initial update, so a replacement picked by
            // UpdateSelectedBomTable also updates DataSource. Null is skipped, which leaves the
            // previous data source in place.
            SelectedBomTable.Where(x => x != null).Subscribe(x => Model.DataSource = x.ReferDataModel().DataSource)
                .AddTo(CompositeDisposable);
            UpdateBomTableCandidates(table, widgets);
            UpdateSelectedBomTable(table.TableContents.TargetWidget);
            // Any widget's DisplayType change, or any change to the widget collection, reruns both
            // updates so the candidates and the selection stay consistent with the layout.
            widgets.ObserveElementPropertyChanged().Where(x => x.EventArgs.PropertyName == nameof(AtFormula.AtWidget.DisplayType)).Select(_ => Unit.Default)
                .Merge(widgets.CollectionChangedAsObservable().Select(_ => Unit.Default))
                .Subscribe(_ =>
            {
                UpdateBomTableCandidates(table, widgets);
                UpdateSelectedBomTable(table.TableContents.TargetWidget);
            })
                .AddTo(CompositeDisposable);
            HeaderNameOfAttributeKey = option.KeyColumn.ToReactivePropertyAsSynchronized(x => x.Title)
                .SetValidateAttribute(() => HeaderNameOfAttributeKey)
                .AddTo(CompositeDisposable);
            HeaderNameOfAttributeValue = option.ValueColumn.ToReactivePropertyAsSynchronized(x => x.Title)
                .SetValidateAttribute(() => HeaderNameOfAttributeValue)
                .AddTo(CompositeDisposable);
            UserAttrTableKeyShowInfoIcon =
                option.KeyColumn.ToReactivePropertyAsSynchronized(x => x.ShowInfo)
                    .AddTo(CompositeDisposable);
            UserAttrTableValueShowInfoIcon =
                option.ValueColumn.ToReactivePropertyAsSynchronized(x => x.ShowInfo)
                    .AddTo(CompositeDisposable);
            // Registers each listed property's error stream with the base error state; the
            // info-icon flags have no validation.
            AddToHasErrors(new List<IObservable<bool>>
            {
                SelectedDataSource.ObserveHasErrors,
                HeaderNameOfAttributeKey.ObserveHasErrors,
                HeaderNameOfAttributeValue.ObserveHasErrors,
                SelectedBomTable.ObserveHasErrors
            });
        }

        void UpdateBomTableCandidates(AtFormula.AtWidget table,
            ObservableCollection<AtFormula.AtWidget> widgets)
        {
            // Empties and refills the same collection instance, so anything holding it sees the
            // rebuilt list.
            CandidateBomTables.Clear();
            var candidates = new List<AtFormula.AtWidget>();
            foreach (var widget in widgets)
            {
                if (widget.DisplayType == WidgetType.Table)
                {
                    candidates.Add(widget);
                }
            }

            candidates = candidates.OrderBy(x => x.DisplayName).ToList();
            foreach (var widget in candidates)
            {
                CandidateBomTables.Add(widget);
            }
        }

        void UpdateSelectedBomTable(AtFormula.AtWidget currentSelectedBomTable)
        {
            // Keeps the current target while it is still a candidate. Otherwise it falls back to
            // the first candidate by display name, or to null when there are none, and null then
            // fails validation.
            if (CandidateBomTables.Contains(currentSelectedBomTable))
            {
                return;
            }

            SelectedBomTable.Value =
                CandidateBomTables.FirstOrDefault();
        }
    }
}
