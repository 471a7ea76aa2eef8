/*
 * Builds one trigger/action link: it keeps lists of widgets that can act as trigger, target, 3D
 * view or carousel, and wires the chosen pair through triggers, inputs and listeners. The lists
 * are rebuilt whenever the layout's widgets change or a widget's type changes. Changing the
 * trigger, target, service or either property key calls Update, which refreshes the lists,
 * disposes every existing trigger, input and listener, and recreates them. If no event of the
 * trigger fits an action of the target, a chosen document service can take the target's place.
 * Disposal unhooks both subscriptions and removes this link from the relation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using AtFormula.Metadata;

namespace AtFormula
{
    /// <summary>
    /// トリガー/アクション：トリガーウィジェットのイベントを、ターゲットウィジェットのアクション
    /// （またはカルーセル、Webビューからの文書のサービス）に結び付けるハンドラーです。
    /// </summary>
    public class TriggerAction : AtHandler
    {
        /// <summary>
        /// Keys are the service names sent as the listener method. printViews declares no output
        /// and openURL declares one String.
        /// </summary>
        private static readonly Dictionary<string, ServiceInfo> _services = new Dictionary<string, ServiceInfo>
        {
            ["printViews"] = new ServiceInfo { Name = "printViews", Output = new DataType[0] },
            ["openURL"] = new ServiceInfo { Name = "openURL", Output = new[] { DataType.String } },
        };

        public static ServiceInfo GetService(string name)
        {
            // The dictionary indexer throws KeyNotFoundException for a name other than the two
            // registered ones.
            return _services[name];
        }

        /// <summary>
        /// ターゲット候補（ウィジェットと、結び付けるイベント、アクション）
        /// </summary>
        public class Candidate
        {
            public object Target { get; set; }
            public WidgetEvent Event { get; set; }
            public WidgetAction Action { get; set; }

            // 同じターゲットの候補は同じ項目とみなす
            public override bool Equals(object obj) => obj is Candidate other && other.Target == Target;

            /// <summary>
            /// The hash uses Target alone to stay consistent with Equals; Except and IndexOf in
            /// Reset depend on that. As a result, a kept candidate is not replaced when only its
            /// event or action would differ.
            /// </summary>
            public override int GetHashCode() => Target.GetHashCode();
        }

        private readonly IDisposable _subscription;
        private AtWidget _triggerWidget;
        private object _targetWidget;
        private ServiceInfo _service;
        private RenderModeType? _renderMode;
        private AtWidget _viewCarouselWidget;
        private AtWidget _model3dWidget;
        private List<AtWidget.Column> _filterColumns;
        private AtWidget.Column _singleColumn;
        private string _propertyKey;
        private string _targetPropertyKey;

        public TriggerAction()
        {
            // Widgets whose type changes can gain or lose events and actions, so the candidate
            // lists are rebuilt on every type change.
            _subscription = AtFormula.Interaction.OfType<Interactions.TypeChanged>().Subscribe(x =>
            {
                // 種類の変わったウィジェットは、削除されたものと同じくターゲットから外れる
                if (x.Item == TargetWidget) TargetWidget = null;
                UpdateCandidates();
            });
            // Added and removed widgets also rebuild the candidate lists.
            Widgets.CollectionChanged += OnWidgetsChanged;
            UpdateCandidates();
        }

        private void OnWidgetsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateCandidates();
        }

        private static ObservableCollection<AtWidget> Widgets => AtFormula.Instance.Layout.Widgets;

        public AtWidget TriggerWidget
        {
            get => _triggerWidget;
            set
            {
                // 候補を更新してから変更を通知する
                if (value != _triggerWidget)
                {
                    _triggerWidget = value;
                    Update();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// ターゲットのウィジェット
        /// </summary>
        public object TargetWidget
        {
            get => _targetWidget;
            set
            {
                // SetProperty reports whether the value changed, so column clearing and rebuilding
                // only happen on a real change.
                if (SetProperty(ref _targetWidget, value))
                {
                    // 前のターゲットの列は選べない
                    FilterColumns = null;
                    SingleColumn = null;
                    Update();
                }
            }
        }

        /// <summary>
        /// Null whenever TargetWidget is not an AtWidget, which disables the table checks and makes
        /// FindConnection find nothing.
        /// </summary>
        private AtWidget Target => TargetWidget as AtWidget;

        /// <summary>
        /// 文書のサービス（printViews、openURL）
        /// </summary>
        public ServiceInfo Service { get => _service; set { if (SetProperty(ref _service, value)) Update(); } }

        public RenderModeType? RenderMode { get => _renderMode; set => SetProperty(ref _renderMode, value); }

        public AtWidget ViewCarouselWidget { get => _viewCarouselWidget; set => SetProperty(ref _viewCarouselWidget, value); }

        public AtWidget Model3dWidget { get => _model3dWidget; set => SetProperty(ref _model3dWidget, value); }

        public ObservableCollection<AtWidget> TriggerWidgetCandidates { get; } = new ObservableCollection<AtWidget>();

        public ObservableCollection<Candidate> TargetWidgetCandidates { get; } = new ObservableCollection<Candidate>();

        public ObservableCollection<AtWidget> Model3dWidgetCandidates { get; } = new ObservableCollection<AtWidget>();

        public ObservableCollection<AtWidget> ViewCarouselWidgetCandidates { get; } = new ObservableCollection<AtWidget>();

        /// <summary>
        /// ターゲットの表の列（フィルタ列の候補）
        /// </summary>
        public ObservableCollection<AtWidget.Column> AllColumns => Target?.TableContents?.Columns;

        public List<AtWidget.Column> FilterColumns { get => _filterColumns; set => SetProperty(ref _filterColumns, value); }

        public AtWidget.Column SingleColumn { get => _singleColumn; set => SetProperty(ref _singleColumn, value); }

        /// <summary>
        /// トリガーの表から渡す値のオブジェクトキー
        /// </summary>
        public string PropertyKey { get => _propertyKey; set { if (SetProperty(ref _propertyKey, value)) Update(); } }

        /// <summary>
        /// ターゲットの表で絞り込むオブジェクトキー
        /// </summary>
        public string TargetPropertyKey { get => _targetPropertyKey; set { if (SetProperty(ref _targetPropertyKey, value)) Update(); } }

        /// <summary>
        /// 表以外のトリガーで表を絞り込む時、絞り込む列を選べる
        /// </summary>
        public bool CanSelectFilterColumn => Target?.TableContents != null && TriggerWidget?.TableContents == null;

        /// <summary>
        /// Needs a table trigger and some destination, either a target widget or a service.
        /// </summary>
        public bool CanInputPropertyKey => TriggerWidget?.TableContents != null && (TargetWidget != null || Service != null);

        /// <summary>
        /// Both ends must be tables for a target key to be chosen.
        /// </summary>
        public bool CanInputTargetPropertyKey => Target?.TableContents != null && TriggerWidget?.TableContents != null;

        /// <summary>
        /// ターゲットからトリガーへの逆向きの結び付けが可能か否か
        /// </summary>
        public bool CanSelectReverseTriggerAction => TriggerWidget != null && TargetWidget != null && FindConnection(Target, TriggerWidget) != null;

        /// <summary>
        /// 逆向きのトリガー/アクションがまだなく、追加できるか否か
        /// </summary>
        public bool CanSetReverseTriggerAction => CanSelectReverseTriggerAction
            && !AtFormula.Instance.Relation.TriggerActions.Any(x => x.TriggerWidget == Target && x.TargetWidget == TriggerWidget);

        public bool IsWdgtDispType(object widget, WidgetType displayType)
        {
            return (widget as AtWidget)?.DisplayType == displayType;
        }

        /// <summary>
        /// A null widget, a missing option or null event lists all yield an empty sequence instead
        /// of throwing.
        /// </summary>
        private static IEnumerable<WidgetEvent> EventsOf(AtWidget widget) => widget?.Option?.Info.Events ?? Enumerable.Empty<WidgetEvent>();

        private static IEnumerable<WidgetAction> ActionsOf(AtWidget widget) => widget?.Option?.Info.Actions ?? Enumerable.Empty<WidgetAction>();

        /// <summary>
        /// Returns the first event and action pair in event order where the action accepts the
        /// event, or null when none fits or either widget is null.
        /// </summary>
        private static Candidate FindConnection(AtWidget trigger, AtWidget target)
        {
            return EventsOf(trigger)
                .SelectMany(e => ActionsOf(target).Where(a => a.IsConnectable(e)).Select(a => new Candidate { Target = target, Event = e, Action = a }))
                .FirstOrDefault();
        }

        private void UpdateCandidates()
        {
            // Web views have no events but are still listed, because they can call a document
            // service.
            Reset(TriggerWidgetCandidates, Widgets.Where(w => EventsOf(w).Any() || w.DisplayType == WidgetType.WebView));
            // Each other widget is kept only if one of its actions accepts an event of the current
            // trigger; with no trigger set, this list is empty.
            Reset(TargetWidgetCandidates, Widgets.Where(w => w != TriggerWidget).Select(w => FindConnection(TriggerWidget, w)).Where(x => x != null));
            Reset(Model3dWidgetCandidates, Widgets.Where(w => w.Type == ActualWidgetType.Atten3dView));
            Reset(ViewCarouselWidgetCandidates, Widgets.Where(w => w.Type == ActualWidgetType.Carousel));
        }

        // 候補の一覧を差分で更新する（一覧から外れた項目のビューモデルは破棄されるため、残る項目はそのままにする）
        private static void Reset<T>(ObservableCollection<T> collection, IEnumerable<T> items)
        {
            var list = items.ToList();
            foreach (var item in collection.Except(list).ToList())
            {
                collection.Remove(item);
            }
            // Example: the collection [A,B,C] and the items [C,A,D]. B is removed, giving [A,C]. C
            // is moved from 1 to 0, giving [C,A]. A is already in place. D is inserted at 2,
            // giving [C,A,D].
            for (var i = 0; i < list.Count; i++)
            {
                var index = collection.IndexOf(list[i]);
                if (index < 0)
                {
                    collection.Insert(i, list[i]);
                }
                else if (index != i)
                {
                    collection.Move(index, i);
                }
            }
        }

        /// <summary>
        /// トリガー、入力、リスナーを作り直す。
        /// </summary>
        private void Update()
        {
            // Lists are refreshed first so the candidates match the current trigger before
            // anything is rebuilt.
            UpdateCandidates();
            // A snapshot of all three collections is taken before disposing, so disposal cannot
            // disturb the enumeration.
            foreach (var item in Triggers.Cast<AtFormulaBase>().Concat(Inputs).Concat(Listeners).ToList())
            {
                item.Dispose();
            }
            var connection = FindConnection(TriggerWidget, Target);
            // A service is used only when no widget connection exists and a trigger is set.
            var toService = connection == null && Service != null && TriggerWidget != null;
            // For a service, the trigger's first event fires it; a trigger without events leaves
            // this null.
            var triggerEvent = connection?.Event ?? (toService ? EventsOf(TriggerWidget).FirstOrDefault() : null);
            if (triggerEvent != null)
            {
                triggerEvent.SetTrigger(this, TriggerWidget);
                triggerEvent.SetInput(this, TriggerWidget);
                // A set PropertyKey replaces the object key of the input that SetInput added last;
                // Last() relies on SetInput having added at least one input.
                Inputs.Last().ObjectKey = PropertyKey ?? Inputs.Last().ObjectKey;
            }
            else if (toService)
            {
                // イベントを持たないトリガー（Webビュー）
                _ = new Trigger(this) { WidgetId = TriggerWidget.Id };
            }
            if (connection != null)
            {
                connection.Action.SetListener(this, Target);
            }
            else if (toService)
            {
                // The listener calls the service by its name with an empty argument dictionary.
                _ = new Listener(this) { Method = Service.Name, Arguments = new Dictionary<string, object>() };
            }
            // These derived values depend on the trigger, target and service, so each one is
            // announced again after every rebuild.
            foreach (var name in new[] { nameof(AllColumns), nameof(CanSelectFilterColumn), nameof(CanInputPropertyKey), nameof(CanInputTargetPropertyKey), nameof(CanSelectReverseTriggerAction), nameof(CanSetReverseTriggerAction) })
            {
                OnPropertyChanged(name);
            }
        }

        protected override void OnDispose()
        {
            _subscription.Dispose();
            Widgets.CollectionChanged -= OnWidgetsChanged;
            // Removing itself from the relation's list keeps a disposed link from being used
            // further.
            AtFormula.Instance.Relation.TriggerActions.Remove(this);
            base.OnDispose();
        }
    }
}
