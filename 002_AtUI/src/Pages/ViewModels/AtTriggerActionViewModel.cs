/*
 * Exposes one TriggerAction model to the UI as validated reactive properties, each kept in two-way
 * sync with the model, with model widgets converted to pooled view models and back. The
 * constructor does all the wiring. Model changes flow into the UI properties, and UI edits flow
 * back through converters. Several subscriptions revalidate dependent fields when a flag, the
 * service or the target changes. A shared Document sentinel can be offered as a target for a
 * CarouselWidget or WebView trigger, and picking it sets the model's service to printViews or
 * openURL. Filter column choices are rebuilt from the model's columns on each target change and
 * written back to FilterColumns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AtFormula;
using FirstFloor.ModernUI.Presentation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// Each instance wraps the single TriggerAction passed to its constructor, and _model is
    /// assigned nowhere else, so every synchronized property below stays bound to that one model.
    /// </summary>
    public class AtTriggerActionViewModel : AtUIViewModel
    {
        private TriggerAction _model;
        /// <summary>
        /// Pooled view models of each candidate's Target. TargetWidgetCandidates points either at
        /// this list or at a copy of it with Document appended.
        /// </summary>
        private ReadOnlyReactiveCollection<object> _targetWidgetCandidates;
        /// <summary>
        /// Holds the current subscription to the model's AllColumns changes. Assigning a new
        /// Disposable disposes the previous one, so only the latest column collection is watched.
        /// </summary>
        private readonly SerialDisposable _allColumnsSubscription = new SerialDisposable();
        /// <summary>
        /// Owns the appended candidate list, if one was built. Setting it to null disposes the last
        /// one.
        /// </summary>
        private readonly SerialDisposable _appendedTargetWidgetCandidates = new SerialDisposable();

        public RelayCommand AddReverseTriggerActionCommand { get; private set; }

        public AtTriggerActionViewModel(TriggerAction triggerAction)
        {
            _model = triggerAction;

            // The can-execute lambda reads CanSetReverseTriggerAction only when it is evaluated,
            // so it does not matter that the property is assigned further down the constructor.
            AddReverseTriggerActionCommand = new RelayCommand(
                AddReverseTriggerAction,
                _ => CanSetReverseTriggerAction.Value);

            //一意制約のValidateを行う際は、AddHandlerやDeleteHandler時に再Validateが必要なので
            //Modelのイベントを受けてUIでValidateしている
            Id = Model
                .ToReactivePropertyAsSynchronized(
                    x => x.Id
                )
                .SetValidateAttribute(() => Id)
                .AddTo(CompositeDisposable);

            // A change to any handler's Id and any add or remove of handlers are merged into one
            // Unit stream, so a single callback revalidates Id for both cases.
            AtFormula.AtFormula.Instance.Relation.Handlers.ObserveElementPropertyChanged()
                .Where(x => x.EventArgs.PropertyName == "Id")
                .Select(_ => Unit.Default)
                .Merge(AtFormula.AtFormula.Instance.Relation.Handlers.CollectionChangedAsObservable().Select(_ => Unit.Default))
                .Subscribe(_ =>
                {
                    Id.ForceValidate();
                })
                .AddTo(CompositeDisposable);

            // The model holds widgets and the UI binds to pooled view models. The second lambda
            // converts model to view model, and the third converts back, writing null for an empty
            // selection.
            TriggerWidget = Model
                .ToReactivePropertyAsSynchronized(
                    x => x.TriggerWidget,
                    x => VMPool.Get(x),
                    x => x?.Model
                )
                .SetValidateAttribute(() => TriggerWidget)
                .AddTo(CompositeDisposable);

            // TargetWidget is typed object because its value is either an AtWidgetViewModel or the
            // Document sentinel.
            TargetWidget = Model
                .ToReactivePropertyAsSynchronized(
                    x => x.TargetWidget,
                    x =>
                    {
                        // While the service is printViews or openURL, the target shows as
                        // Document, whatever widget the model holds.
                        if (Model.Service?.Name == "printViews" || Model.Service?.Name == "openURL")
                        {
                            return ComboBoxItem.Document;
                        }

                        return VMPool.Get(x);
                    },
                    x =>
                    {
                        // Picking Document chooses the service from the trigger type. A
                        // CarouselWidget trigger gets printViews, and a WebView trigger gets
                        // openURL. Any other trigger type, or a null trigger, leaves the service
                        // unchanged.
                        if (x == ComboBoxItem.Document)
                        {
                            switch (Model.TriggerWidget?.DisplayType)
                            {
                                case WidgetType.CarouselWidget:
                                    Model.Service = TriggerAction.GetService("printViews");
                                    break;
                                case WidgetType.WebView:
                                    Model.Service = TriggerAction.GetService("openURL");
                                    break;
                            }
                        }

                        // Document is not an AtWidgetViewModel, so choosing it writes null into
                        // the model's TargetWidget. A widget view model writes its Model.
                        return (x as AtWidgetViewModel)?.Model;
                    }
                )
                .SetValidateAttribute(() => TargetWidget)
                .AddTo(CompositeDisposable);

            // If the service is cleared while Document is shown, the Document choice and the three
            // printViews inputs are reset. The first emission arrives before RenderMode and the
            // other two are assigned. At that point TargetWidget can hold Document only if the
            // service is set, so the branch is skipped.
            Model
                .ObserveProperty(x => x.Service)
                .Subscribe(x =>
                {
                    if (x == null && TargetWidget.Value == ComboBoxItem.Document)
                    {
                        TargetWidget.Value = null;
                        RenderMode.Value = null;
                        ViewCarouselWidget.Value = null;
                        Model3dWidget.Value = null;
                    }
                })
                .AddTo(CompositeDisposable);
            
            // SetValidateAttributeEx receives this because PropertyForPrintViewsValidation reads
            // the view model back from context.ObjectInstance.
            RenderMode = Model
                .ToReactivePropertyAsSynchronized(
                    x => x.RenderMode
                )
                .SetValidateAttributeEx(() => RenderMode, this)
                .AddTo(CompositeDisposable);

            ViewCarouselWidget = Model
                .ToReactivePropertyAsSynchronized(
                    x => x.ViewCarouselWidget,
                    x => VMPool.Get(x),
                    x => x?.Model
                )
                .SetValidateAttributeEx(() => ViewCarouselWidget, this)
                .AddTo(CompositeDisposable);

            Model3dWidget = Model
                .ToReactivePropertyAsSynchronized(
                    x => x.Model3dWidget,
                    x => VMPool.Get(x),
                    x => x?.Model
                )
                .SetValidateAttributeEx(() => Model3dWidget, this)
                .AddTo(CompositeDisposable);

            // Created here, before the TargetWidget subscription below fills it and before
            // SingleColumn looks up its value in it.
            FilterColumnViewModels = new ObservableCollection<ColumnViewModel>();
            // The observer is created with no push on subscribe, so only later IsSelected toggles
            // are seen. Each tick or untick rewrites the model's FilterColumns.
            FilterColumnViewModels
                .ObserveElementProperty(x => x.IsSelected, false)
                .Subscribe(y =>
                {
                    UpdateTriggerActionFilterColumns();
                })
                .AddTo(CompositeDisposable);

            // A target change can change the service through Document, and the service decides
            // whether the printViews inputs are required, so all three are rechecked.
            TargetWidget
                .Subscribe(_ =>
                {
                    RenderMode.ForceValidate();
                    ViewCarouselWidget.ForceValidate();
                    Model3dWidget.ForceValidate();
                })
                .AddTo(CompositeDisposable);

            // With disposeElement false, removing a candidate leaves the pooled view model
            // undisposed, since other collections share it.
            TriggerWidgetCandidates = triggerAction.TriggerWidgetCandidates
                .ToReadOnlyReactiveCollection(
                    x => VMPool.Get(x),
                    disposeElement: false
                )
                .AddTo(CompositeDisposable);

            _targetWidgetCandidates = triggerAction.TargetWidgetCandidates
                .ToReadOnlyReactiveCollection(
                    x => VMPool.Get(x.Target),
                    disposeElement: false
                )
                .AddTo(CompositeDisposable);

            ActionServices = new ReactiveCollection<ServiceNameType>().AddTo(CompositeDisposable);

            // Maps the model's service object to a ServiceNameType for the UI.
            ServiceName = Model.ToReactivePropertyAsSynchronized(
                    x => x.Service,
                    x =>
                    {
                        switch (x?.Name)
                        {
                            case "printViews":
                                return ServiceNameType.PrintViews;
                            case "openURL":
                                return ServiceNameType.OpenURL;
                        }

                        // During the first conversion ServiceName is still unassigned, so a null
                        // or unrecognised service starts as OpenOtherView. After that, an
                        // unrecognised service keeps the last enum value. For example, after
                        // openURL has shown OpenURL, a switch to some other service still shows
                        // OpenURL.
                        if (ServiceName == null)
                        {
                            return ServiceNameType.OpenOtherView;
                        }

                        return ServiceName.Value;
                    },
                    x =>
                    {
                        // Only PrintViews and OpenURL map to model services. Any other choice
                        // writes back the current Model.Service, which leaves it as it is.
                        switch (x)
                        {
                            case ServiceNameType.PrintViews:
                                return TriggerAction.GetService("printViews");
                            case ServiceNameType.OpenURL:
                                return TriggerAction.GetService("openURL");
                        }

                        return Model.Service;
                    }
                )
                .AddTo(CompositeDisposable);

            // A new trigger widget rebuilds both the target candidates and the offered services.
            // ObserveProperty pushes the current value first, so this also runs once during
            // construction.
            Model
                .ObserveProperty(x => x.TriggerWidget)
                .Subscribe(_ =>
                {
                    AppendItemToTargetWidgetCandidates();

                    SelectActions();
                })
                .AddTo(CompositeDisposable);
            // Registered so that the last appended candidate list is disposed together with the
            // view model.
            _appendedTargetWidgetCandidates.AddTo(CompositeDisposable);

            // True only while the Document sentinel is the selected target.
            IsActionInputVisible = TargetWidget
                .Select(x => x == ComboBoxItem.Document)
                .ToReadOnlyReactiveProperty(false)
                .AddTo(CompositeDisposable);

            // The service check is sampled each time IsActionInputVisible emits, combined with
            // that visibility flag.
            IsPrintViewsInputVisible = IsActionInputVisible
                .Select(x => x && IsServicePrintViews)
                .ToReadOnlyReactiveProperty(false)
                .AddTo(CompositeDisposable);

            Model3dWidgetCandidates = Model.Model3dWidgetCandidates
                .ToReadOnlyReactiveCollection(
                    x => VMPool.Get(x),
                    disposeElement: false
                )
                .AddTo(CompositeDisposable);

            ViewCarouselWidgetCandidates = Model.ViewCarouselWidgetCandidates
                .ToReadOnlyReactiveCollection(
                    x => VMPool.Get(x),
                    disposeElement: false
                )
                .AddTo(CompositeDisposable);

            // Assigned before the TargetWidget subscription below, which reads its value on its
            // first push.
            CanSelectFilterColumn = triggerAction
                .ObserveProperty(x => x.CanSelectFilterColumn)
                .ToReadOnlyReactiveProperty(false)
                .AddTo(CompositeDisposable);
            // When filter columns are selectable, each target change rebuilds the column list and
            // re-subscribes to AllColumns. Later column changes rebuild the list and write the
            // selection back, which drops vanished columns from FilterColumns. A null AllColumns
            // leaves no subscription. The first run happens at subscribe time with the current
            // target.
            TargetWidget
                .Where(_ => CanSelectFilterColumn.Value)
                .Subscribe(_ =>
                {
                    UpdateFilterColumnViewModels();

                    _allColumnsSubscription.Disposable = Model.AllColumns?.CollectionChangedAsObservable()
                        .Subscribe(x =>
                        {
                            UpdateFilterColumnViewModels();
                            UpdateTriggerActionFilterColumns();
                        });
                })
                .AddTo(CompositeDisposable);
            _allColumnsSubscription.AddTo(CompositeDisposable);

            //フィルタで選択された列候補から、UIで選択している列を探す
            SingleColumn = triggerAction
                .ToReactivePropertyAsSynchronized(
                    x => x.SingleColumn,
                    x => FilterColumnViewModels.FirstOrDefault(y => x == y.Model),
                    x => x?.Model
                )
                .SetValidateAttributeEx(() => SingleColumn, this)
                .AddTo(CompositeDisposable);
            // Whether a column can be selected decides whether SingleColumn is required. A model
            // column not present in FilterColumnViewModels shows as null, so it fails validation
            // while selection is enabled.
            CanSelectFilterColumn
                .Subscribe(_ =>
                {
                    SingleColumn.ForceValidate();
                })
                .AddTo(CompositeDisposable);

            CanSelectReverseTriggerAction = triggerAction
                .ObserveProperty(x => x.CanSelectReverseTriggerAction)
                .ToReadOnlyReactiveProperty(false)
                .AddTo(CompositeDisposable);

            CanSetReverseTriggerAction = triggerAction
                .ObserveProperty(x => x.CanSetReverseTriggerAction)
                .ToReadOnlyReactiveProperty(false)
                .AddTo(CompositeDisposable);

            // The UI edits a user-facing key. Reading converts the model's object key with
            // PropertyFromObjectKey. Writing keeps the text as typed for a CSVTableWidget trigger
            // and converts it with ToUserObjectKey for any other trigger type.
            UserPropertyKey = triggerAction
                .ToReactivePropertyAsSynchronized(
                    x => x.PropertyKey,
                    x => x == null ? null : AtWidget.PropertyFromObjectKey(x),
                    x => x == null
                        ? null
                        : triggerAction.TriggerWidget.DisplayType == WidgetType.CSVTableWidget
                            ? x
                            : AtWidget.ToUserObjectKey(x)
                )
                .SetValidateAttributeEx(() => UserPropertyKey, this)
                .AddTo(CompositeDisposable);

            CanInputPropertyKey = triggerAction
                .ObserveProperty(x => x.CanInputPropertyKey)
                .ToReadOnlyReactiveProperty(false)
                .AddTo(CompositeDisposable);
            // UserPropertyKey is created before CanInputPropertyKey, so an earlier validation sees
            // a null flag and passes. This subscription fires as soon as it is attached and
            // rechecks the key with the flag in place.
            CanInputPropertyKey
                .Subscribe(_ =>
                {
                    UserPropertyKey.ForceValidate();
                })
                .AddTo(CompositeDisposable);

            // The target key stays raw only when both trigger and target are CSVTableWidgets. A
            // CSV trigger with a BoM table target, for instance, still converts through
            // ToUserObjectKey.
            TargetUserPropertyKey = triggerAction
                .ToReactivePropertyAsSynchronized(
                    x => x.TargetPropertyKey,
                    x => x == null ? null : AtWidget.PropertyFromObjectKey(x),
                    x => x == null
                        ? null
                        : triggerAction.IsWdgtDispType(triggerAction.TriggerWidget, WidgetType.CSVTableWidget) && triggerAction.IsWdgtDispType(triggerAction.TargetWidget, WidgetType.CSVTableWidget)
                            ? x
                            : AtWidget.ToUserObjectKey(x)
                )
                .SetValidateAttributeEx(() => TargetUserPropertyKey, this)
                .AddTo(CompositeDisposable);

            CanInputTargetPropertyKey = triggerAction
                .ObserveProperty(x => x.CanInputTargetPropertyKey)
                .ToReadOnlyReactiveProperty(false)
                .AddTo(CompositeDisposable);
            // Same ordering as for UserPropertyKey: the flag is assigned after the key property,
            // so the key is rechecked once the flag exists and again on each change.
            CanInputTargetPropertyKey
                .Subscribe(_ =>
                {
                    TargetUserPropertyKey.ForceValidate();
                })
                .AddTo(CompositeDisposable);

            // These nine properties are passed to AddToHasErrors. ServiceName, the filter column
            // list and the candidate lists are not among them.
            AddToHasErrors(new List<IObservable<bool>>
            {
                Id.ObserveHasErrors,
                TriggerWidget.ObserveHasErrors,
                TargetWidget.ObserveHasErrors,
                SingleColumn.ObserveHasErrors,
                UserPropertyKey.ObserveHasErrors,
                TargetUserPropertyKey.ObserveHasErrors,
                Model3dWidget.ObserveHasErrors,
                ViewCarouselWidget.ObserveHasErrors,
                RenderMode.ObserveHasErrors
            });
        }

        /// <summary>
        /// Rebuilds the column list from Model.AllColumns for the current target. It clears first,
        /// so a Document or empty target, or null columns, leave the list empty. IsSelected is set
        /// before each Add, and the element observer does not push on add, so a rebuild does not
        /// write FilterColumns back.
        /// </summary>
        private void UpdateFilterColumnViewModels()
        {
            FilterColumnViewModels.Clear();

            AtWidgetViewModel targetVM = TargetWidget.Value as AtWidgetViewModel;
            if (targetVM == null)
            {
                return;
            }

            if (Model.AllColumns == null)
            {
                return;
            }

            // ToList snapshots the columns. A target type that has no column view model yields
            // null for every column, and those are skipped.
            Model.AllColumns.ToList()
                .ForEach(x =>
                {
                    ColumnViewModel columnVM = CreateLocalColumnViewModel(targetVM, x);
                    if (columnVM != null)
                    {
                        columnVM.IsSelected = Model.FilterColumns != null && Model.FilterColumns.Contains(x);
                        FilterColumnViewModels.Add(columnVM);
                    }
                });
        }

        /// <summary>
        /// The model gets a fresh list each time, ordered as in FilterColumnViewModels. With
        /// nothing ticked, it gets an empty list, not null.
        /// </summary>
        private void UpdateTriggerActionFilterColumns()
        {
            //選択したカラム名をTriggerActionの状態にも反映する
            Model.FilterColumns = FilterColumnViewModels
                .Where(x => x.IsSelected)
                .Select(x => x.Model)
                .ToList();
        }

        /// <summary>
        /// Adds the opposite action: its trigger is this action's target and its target is this
        /// action's trigger. It relies on AddTriggerAction placing the new action last in
        /// TriggerActions. With Document as the target, the new trigger is null.
        /// </summary>
        private void AddReverseTriggerAction(object obj)
        {
            AtWidgetViewModel targetVM = TargetWidget.Value as AtWidgetViewModel;

            AtFormula.AtFormula.Instance.Relation.AddTriggerAction();

            AtFormula.AtFormula.Instance.Relation.TriggerActions.Last().TriggerWidget = targetVM?.Model;
            AtFormula.AtFormula.Instance.Relation.TriggerActions.Last().TargetWidget = TriggerWidget.Value?.Model;
        }

        /// <summary>
        /// Resets TargetWidgetCandidates to the base list and disposes any earlier appended list.
        /// For a CarouselWidget or WebView trigger, it then builds the base candidates plus
        /// Document, fed afterwards by the base list's changes. The private setter raises no change
        /// notice, so OnPropertyChanged is called explicitly.
        /// </summary>
        private void AppendItemToTargetWidgetCandidates()
        {
            TargetWidgetCandidates = _targetWidgetCandidates;
            _appendedTargetWidgetCandidates.Disposable = null;
            if (Model.TriggerWidget?.DisplayType == WidgetType.CarouselWidget || Model.TriggerWidget?.DisplayType == WidgetType.WebView)
            {
                _appendedTargetWidgetCandidates.Disposable = TargetWidgetCandidates =
                    _targetWidgetCandidates.Concat(_appendItem).ToReadOnlyReactiveCollection(_targetWidgetCandidates.ToCollectionChanged(), disposeElement: false);
            }

            OnPropertyChanged(nameof(TargetWidgetCandidates));
        }

        public TriggerAction Model => _model;

        [Required]
        [CustomValidation(typeof(AtTriggerActionViewModel), nameof(IsTriggerActionIdUnique))]
        public ReactiveProperty<string> Id { get; }
        /// <summary>
        /// Runs through the CustomValidation on Id. Uniqueness is decided by
        /// Relation.IsUniqueHandlerId, so the result can change when other handlers change, which
        /// the Id revalidation subscription covers.
        /// </summary>
        public static ValidationResult IsTriggerActionIdUnique(string value, ValidationContext context)
        {
            if (AtFormula.AtFormula.Instance.Relation.IsUniqueHandlerId(value))
            {
                return ValidationResult.Success;
            }

            return new ValidationResult("This field must be unique");
        }

        public ReadOnlyReactiveProperty<bool> IsActionInputVisible { get; }
        public ReadOnlyReactiveProperty<bool> IsPrintViewsInputVisible { get; }

        /// <summary>
        /// Static and shared by every instance. It only ever holds the Document sentinel that is
        /// appended to the target candidates.
        /// </summary>
        private static readonly ObservableCollection<object> _appendItem = new ObservableCollection<object> { ComboBoxItem.Document };

        /// <summary>
        /// The constructor is private, so Document is the only instance, and the == checks against
        /// it compare references.
        /// </summary>
        public class ComboBoxItem
        {
            public static readonly ComboBoxItem Document = new ComboBoxItem("Document");
            private ComboBoxItem(string displayName)
            {
                DisplayName = new ReactiveProperty<string>(displayName);
            }

            public ReactiveProperty<string> DisplayName { get; }
        }

        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<AtWidgetViewModel> TriggerWidget { get; }

        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<object> TargetWidget { get; }
        public ObservableCollection<ColumnViewModel> FilterColumnViewModels { get; }

        /// <summary>
        /// Offers only the service that matches the trigger type: PrintViews for a CarouselWidget
        /// and OpenURL for a WebView. Any other or null trigger leaves the list empty.
        /// </summary>
        private void SelectActions()
        {
            ActionServices.Clear();

            switch (Model.TriggerWidget?.DisplayType)
            {
                case WidgetType.CarouselWidget:
                    ActionServices.Add(ServiceNameType.PrintViews);
                    break;
                case WidgetType.WebView:
                    ActionServices.Add(ServiceNameType.OpenURL);
                    break;
            }
        }

        [Required(ErrorMessage = "This field is required")]
        public ReactiveCollection<ServiceNameType> ActionServices { get; private set; }
        public ReactiveProperty<ServiceNameType> ServiceName { get; }

        private bool IsServicePrintViews => Model.Service?.Name == "printViews";

        /// <summary>
        /// Makes Model3dWidget, ViewCarouselWidget and RenderMode required only while the service
        /// is printViews. With openURL or no service, any value, including null, passes.
        /// </summary>
        public static ValidationResult PropertyForPrintViewsValidation(object value, ValidationContext context)
        {
            if ((context.ObjectInstance as AtTriggerActionViewModel).IsServicePrintViews && value == null)
            {
                return new ValidationResult("This field is required");
            }

            return ValidationResult.Success;
        }

        [CustomValidation(typeof(AtTriggerActionViewModel), nameof(PropertyForPrintViewsValidation))]
        public ReactiveProperty<AtWidgetViewModel> Model3dWidget { get; }

        [CustomValidation(typeof(AtTriggerActionViewModel), nameof(PropertyForPrintViewsValidation))]
        public ReactiveProperty<AtWidgetViewModel> ViewCarouselWidget { get; }

        [CustomValidation(typeof(AtTriggerActionViewModel), nameof(PropertyForPrintViewsValidation))]
        public ReactiveProperty<RenderModeType?> RenderMode { get; }

        public ReadOnlyReactiveCollection<AtWidgetViewModel> TriggerWidgetCandidates { get; }

        public ReadOnlyReactiveCollection<object> TargetWidgetCandidates { get; private set; }

        public ReadOnlyReactiveCollection<AtWidgetViewModel> Model3dWidgetCandidates { get; }

        public ReadOnlyReactiveCollection<AtWidgetViewModel> ViewCarouselWidgetCandidates { get; }

        public ReadOnlyReactiveProperty<bool> CanSelectFilterColumn { get; }
        public ReadOnlyReactiveProperty<bool> CanSelectReverseTriggerAction { get; }
        public ReadOnlyReactiveProperty<bool> CanSetReverseTriggerAction { get; }

        [CustomValidation(typeof(AtTriggerActionViewModel), nameof(FilterColumnValidation))]
        public ReactiveProperty<ColumnViewModel> SingleColumn { get; }

        /// <summary>
        /// SingleColumn is required only while CanSelectFilterColumn is true. A null value then
        /// fails with the column message, and otherwise everything passes.
        /// </summary>
        public static ValidationResult FilterColumnValidation(ColumnViewModel value, ValidationContext context)
        {
            AtTriggerActionViewModel vm = context.ObjectInstance as AtTriggerActionViewModel;
            if (vm.CanSelectFilterColumn != null && vm.CanSelectFilterColumn.Value)
            {
                if (value == null)
                {
                    return new ValidationResult("At least one column must be selected");
                }
            }

            return ValidationResult.Success;
        }

        public ReadOnlyReactiveProperty<bool> CanInputPropertyKey { get; }

        [CustomValidation(typeof(AtTriggerActionViewModel), nameof(ValidateUserPropertyKey))]
        public ReactiveProperty<string> UserPropertyKey { get; }
        /// <summary>
        /// A null or empty key fails only while CanInputPropertyKey is true. A missing view model
        /// or a not-yet-assigned flag lets it pass.
        /// </summary>
        public static ValidationResult ValidateUserPropertyKey(string value, ValidationContext context)
        {
            AtTriggerActionViewModel vm = context.ObjectInstance as AtTriggerActionViewModel;
            if (String.IsNullOrEmpty(value) && vm != null && vm.CanInputPropertyKey?.Value == true)
            {
                return new ValidationResult("This field is required");
            }

            return ValidationResult.Success;
        }

        public ReadOnlyReactiveProperty<bool> CanInputTargetPropertyKey { get; }

        [CustomValidation(typeof(AtTriggerActionViewModel), nameof(ValidateTargetUserPropertyKey))]
        public ReactiveProperty<string> TargetUserPropertyKey { get; }
        /// <summary>
        /// Same rule as ValidateUserPropertyKey, gated by CanInputTargetPropertyKey instead.
        /// </summary>
        public static ValidationResult ValidateTargetUserPropertyKey(string value, ValidationContext context)
        {
            AtTriggerActionViewModel vm = context.ObjectInstance as AtTriggerActionViewModel;
            if (String.IsNullOrEmpty(value) && vm != null && vm.CanInputTargetPropertyKey?.Value == true)
            {
                return new ValidationResult("This field is required");
            }

            return ValidationResult.Success;
        }

        /// <summary>
        /// Picks the column view model class from the target's widget type. Only the four table
        /// widget types produce one, so any other target ends with an empty filter column list.
        /// </summary>
        private ColumnViewModel CreateLocalColumnViewModel(AtWidgetViewModel targetWidget, AtWidget.Column model)
        {
            if (model == null || targetWidget == null)
            {
                return null;
            }

            switch (targetWidget.WidgetType.Value)
            {
                case WidgetType.BoMTableWidget:
                    return new BoMTableColumn(model);

                case WidgetType.PMITableWidget:
                    return new PMITableColumn(model);

                case WidgetType.CSVTableWidget:
                    return new CSVTableColumn(model);

                case WidgetType.UserAttributesTableWidget:
                    return new UserAttributeTableColumn(model);
            }

            return null;
        }
    }
}
