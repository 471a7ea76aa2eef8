/*
 * Wraps one layout widget for editing: its name, type and option view models are reactive
 * properties kept in step with the model, and an error flag joins name validation with the errors
 * of the option, display and appearance view models. Name validation reruns when any widget's name
 * or the widget list changes, since uniqueness depends on the other widgets. A static property
 * marks at most one instance as the target of a name pick, and SetFieldName, called across
 * application domains, writes a picked field name into that target on the UI thread. The type
 * drop-down is rebuilt on each open to offer only the types this widget may take.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;

namespace AtUI.Pages.ViewModels
{
    public class AtWidgetViewModel : AtUIViewModel
    {
        public const WidgetType DefaultWidgetType = AtFormula.WidgetType.Chart;

        internal AtWidget _model;
        public AtWidgetViewModel(AtWidget widget)
        {
            _model = widget;
            // Prefixes the model's DataModelId, so an id of 7 gives "WidgetId_7".
            Id =
                _model
                    .ToReactivePropertyAsSynchronized(x => x.DataModelId)
                    .Select(id => "WidgetId_" + id)
                    .ToReadOnlyReactiveProperty()
                    .AddTo(CompositeDisposable);

            WidgetName =
                _model
                    .ToReactivePropertyAsSynchronized(x => x.PlaceholderName)
                    .SetValidateAttribute(() => WidgetName)
                    .AddTo(CompositeDisposable);

            Observable.Merge(
                    AtFormula.AtFormula.Instance.Layout.Widgets
                        .ObserveElementPropertyChanged()
                        .Where(x => x.EventArgs.PropertyName == nameof(AtFormula.AtWidget.PlaceholderName))
                        .Select(_ => Unit.Default),
                    AtFormula.AtFormula.Instance.Layout.Widgets
                        .CollectionChangedAsObservable()
                        .Select(_ => Unit.Default))
                .Subscribe(_ => { WidgetName.ForceValidate(); })
                .AddTo(CompositeDisposable);

            // Maps the nullable DisplayType to its shared enum view model and back; an unset type
            // is null in both directions.
            SelectedWidgetType =
                _model
                    .ToReactivePropertyAsSynchronized(x => x.DisplayType,
                        x => x.HasValue ? AtEnumViewModel<WidgetType>.Get(x.Value) : null,
                        x => x?.Value)
                    .AddTo(CompositeDisposable);
            // Null selections are skipped, so WidgetType keeps its last non-null type and starts
            // at the enum's default.
            WidgetType =
                SelectedWidgetType
                    .Where(x => x != null)
                    .Select(x => x.Value)
                    .ToReadOnlyReactiveProperty(default(WidgetType))
                    .AddTo(CompositeDisposable);
            // Joins the name and the type label; with name "W1" and no type selected the result is
            // "W1 ()".
            DisplayName =
                WidgetName
                    .CombineLatest(SelectedWidgetType,
                        (x, y) => x + " (" + y?.DisplayName + ")")
                    .ToReadOnlyReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                    .AddTo(CompositeDisposable);

            // Option, Display and Appearance all observe the same Option model and ask the pool
            // for a different view model interface of it, so a new option re-resolves all three.
            Option = _model
                    .ObserveProperty(x => x.Option)
                    .Select(x => VMPool.Get<IWidgetOption, IWidgetOptionViewModel>(x))
                    .ToReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                    .SetValidateAttribute(() => Option)
                    .AddTo(CompositeDisposable);
            Display =
                _model
                    .ObserveProperty(x => x.Option)
                    .Select(x => VMPool.Get<IWidgetOption, IWidgetDisplayViewModel>(x))
                    .ToReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                    .SetValidateAttribute(() => Display)
                    .AddTo(CompositeDisposable);
            Appearance =
                _model
                    .ObserveProperty(x => x.Option)
                    .Select(x => VMPool.Get<IWidgetOption, IAppearanceViewModel>(x))
                    .ToReactiveProperty(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                    .SetValidateAttribute(() => Appearance)
                    .AddTo(CompositeDisposable);
            

            CanSetWidgetNameByPick = new ReactiveProperty<bool>().AddTo(CompositeDisposable);
            // Turning the flag on makes this instance the single pick target; turning it off
            // clears the target only if it is this instance, so another widget's pending pick
            // survives.
            CanSetWidgetNameByPick
                .Subscribe(x =>
                {
                    InstanceToSetFieldName.Value = x ? this : InstanceToSetFieldName.Value == this ? null : InstanceToSetFieldName.Value;
                })
                .AddTo(CompositeDisposable);
            // Every instance listens to the shared target, so when one becomes the target the
            // others' flags drop to false; writing back the same value raises nothing, because the
            // property suppresses unchanged values.
            InstanceToSetFieldName
                .Subscribe(x =>
                {
                    CanSetWidgetNameByPick.Value = x == this;
                })
                .AddTo(CompositeDisposable);

            // The full ordered list of types, used as the reference order whenever the drop-down
            // is rebuilt.
            List<AtEnumViewModel<WidgetType>> widgetTypes = AtEnumViewModel<WidgetType>.Values.ToList();
            SelectableWidgetTypes = new ReactiveCollection<AtEnumViewModel<WidgetType>>().AddTo(CompositeDisposable);
            SelectableWidgetTypes.AddRangeOnScheduler(widgetTypes);

            DropDownOpen = new ReactiveCommand().AddTo(CompositeDisposable);
            DropDownOpen
                .Subscribe(() =>
                {
                    // Every entry except the current selection is removed, so the selected item
                    // stays in the collection while the rest is rebuilt around it; with no
                    // selection the collection is emptied.
                    WidgetType? selectedWidgetType = SelectedWidgetType.Value?.Value;
                    foreach (var v in widgetTypes)
                    {
                        if (selectedWidgetType != v.Value)
                        {
                            SelectableWidgetTypes.RemoveOnScheduler(AtEnumViewModel<WidgetType>.Get(v.Value));
                        }
                    }

                    // Restricted types already chosen by any widget, this one included.
                    List<WidgetType> usedCvTypes =
                        Formula.Layout.Widgets.Where(t => t.DisplayType.HasValue)
                            .Where(t => CvWidgetTypes.Contains(t.DisplayType.Value))
                            .Select(w => w.DisplayType.Value)
                            .ToList();
                    // Restricted types are offered only when a data source of type DQM exists.
                    bool canSelectCVWidget = Formula.Metadata.DataSources
                            .FirstOrDefault(t => t.Type == DataSourceType.DQM) != null;

                    // A used restricted type stays available only to the widget that already has
                    // it.
                    var others = widgetTypes
                            .Where(t => canSelectCVWidget || !CvWidgetTypes.Contains(t.Value))
                            .Where(t => !usedCvTypes.Contains(t.Value) || t.Value == selectedWidgetType)
                            .ToList();
                    // Entries before the selection are inserted at the front in reverse: with
                    // others [A, B, S, C] and S selected, B and then A go to index 0, giving [A,
                    // B, S] before C is appended. If the selection is absent from others,
                    // cutOffIndex is -1, nothing precedes it and all of others follow it.
                    int cutOffIndex = others.FindIndex(t => t.Value == selectedWidgetType);
                    var preceding = others.Take(cutOffIndex).Reverse();
                    var following = others.Skip(Math.Min(cutOffIndex + 1, others.Count));

                    foreach (AtEnumViewModel<WidgetType> v in preceding)
                    {
                        SelectableWidgetTypes.InsertOnScheduler(0, v);
                    }
                    SelectableWidgetTypes.AddRangeOnScheduler(following);

                })
                .AddTo(CompositeDisposable);

            // Sets the error flag when any of the four sources reports an error; CombineLatest
            // emits nothing until each source, including the flattened sub view model flags, has
            // produced a value.
            AddToHasErrors(WidgetName.ObserveHasErrors
                .CombineLatest(
                    Option
                        .Where(x => x != null)
                        .SelectMany(x => x.HasErrors),
                    Display
                        .Where(x => x != null)
                        .SelectMany(x => x.HasErrors),
                    Appearance
                        .Where(x => x != null)
                        .SelectMany(x => x.HasErrors),
                (obs, opt, dis, app) => obs || opt || dis || app));
        }

        protected override void OnDispose()
        {
            Option?.Dispose();
            Display.Dispose();
            Appearance?.Dispose();
        }

        /// <summary>
        /// Always true, whatever the widget's state.
        /// </summary>
        public bool IsWidgetNameReadOnly => true;
        [Required(ErrorMessage="This field is required")]
        [CustomValidation(typeof(AtWidgetViewModel), nameof(AtWidgetViewModel.IsWidgetNameUnique))]
        [CustomValidation(typeof(AtWidgetViewModel), nameof(AtWidgetViewModel.ValidateWidgetName))]
        public ReactiveProperty<string> WidgetName { get; }

        /// <summary>
        /// Rejects names starting with "ELY_"; null passes here and is left to the Required rule.
        /// </summary>
        public static ValidationResult ValidateWidgetName(string value, ValidationContext context)
        {
            if (value != null && value.StartsWith("ELY_"))
            {
                return new ValidationResult("Fields with prefix \"ELY_\" cannot be used");
            }
            return ValidationResult.Success;
        }

        /// <summary>
        /// Leaves the uniqueness check to the layout's IsUniquePlaceholderName; it reruns through
        /// ForceValidate when other widgets' names change.
        /// </summary>
        public static ValidationResult IsWidgetNameUnique(string value, ValidationContext context)
        {
            return AtFormula.AtFormula.Instance.Layout.IsUniquePlaceholderName(value)
                ? ValidationResult.Success
                : new ValidationResult("This field must be unique");
        }

        public ReadOnlyReactiveProperty<string> Id { get; }
        public ReadOnlyReactiveProperty<string> DisplayName { get; }

        public ReactiveProperty<IWidgetOptionViewModel> Option { get; }
        public ReactiveProperty<IWidgetDisplayViewModel> Display { get; }
        public ReactiveProperty<IAppearanceViewModel> Appearance { get; }
        /// <summary>
        /// Restricted types: the drop-down offers each to at most one widget of the layout, and
        /// only when a DQM data source exists.
        /// </summary>
        private static readonly HashSet<WidgetType> CvWidgetTypes = new HashSet<WidgetType>
        {
            AtFormula.WidgetType.RangeF,
            AtFormula.WidgetType.TimeF,
            AtFormula.WidgetType.AtmSwitchingCapability,
            AtFormula.WidgetType.XC,
            AtFormula.WidgetType.PC,
            AtFormula.WidgetType.Orcad,
            AtFormula.WidgetType.L1CapabilityTable,
            AtFormula.WidgetType.OSCOverallResolutionCurve,
            AtFormula.WidgetType.P2ConnectedLinkCapabilityTable,
            AtFormula.WidgetType.P2LinkCapabilityTable,
            AtFormula.WidgetType.SD,
        };

        public ReadOnlyReactiveProperty<WidgetType> WidgetType { get; }
        public ReactiveProperty<AtEnumViewModel<WidgetType>> SelectedWidgetType { get; }
        public ReactiveCollection<AtEnumViewModel<WidgetType>> SelectableWidgetTypes { get; }
        public ReactiveCommand DropDownOpen { get; }
        public ReactiveProperty<bool > CanSetWidgetNameByPick { get; }

        /// <summary>
        /// Shared by all instances and by the page view model; null means no pick is pending.
        /// </summary>
        public static ReactiveProperty<AtWidgetViewModel> InstanceToSetFieldName { get; } = new ReactiveProperty<AtWidgetViewModel>();
        /// <summary>
        /// The field name goes through the main domain's data slot and the result comes back the
        /// same way, so the delegate captures no local state. The callback runs synchronously on
        /// the UI dispatcher and returns true when a pick target exists. For the probe value
        /// "___CheckPossibilityOfSettingFieldName___" it only reports that; otherwise it sets the
        /// target's name and clears the target.
        /// </summary>
        public static bool SetFieldName(string fieldName)
        {
            App.MainAppDomain.SetData(App.PropKey_Param, fieldName);
            App.MainAppDomain.DoCallBack(new CrossAppDomainDelegate(() =>
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    bool result = InstanceToSetFieldName.Value != null;
                    if (result)
                    {
                        string paramValue = (string)AppDomain.CurrentDomain.GetData(App.PropKey_Param);
                        if (paramValue != "___CheckPossibilityOfSettingFieldName___")
                        {
                            InstanceToSetFieldName.Value.WidgetName.Value = paramValue;
                            InstanceToSetFieldName.Value = null;
                        }
                    }
                    AppDomain.CurrentDomain.SetData(App.PropKey_Result, result);
                }))
            ));
            return (bool)App.MainAppDomain.GetData(App.PropKey_Result);
        }

        public AtWidget Model => _model;
    }

    /// <summary>
    /// Fixed combo-box entries; the private constructor limits them to the two static instances,
    /// and Separator has a null label.
    /// </summary>
    public class ComboBoxItem
    {
        private ComboBoxItem(string displayName)
        {
            DisplayName = new ReactiveProperty<string>(displayName, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }

        public static readonly ComboBoxItem Separator = new ComboBoxItem(null);
        public static readonly ComboBoxItem ByTriggerAction = new ComboBoxItem("by Trigger/Action");
        public ReactiveProperty<string> DisplayName { get; }
    }
}
