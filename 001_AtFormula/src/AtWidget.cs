/*
 * Defines AtWidget and the interface for display names. A widget's display type drives most of its
 * state. The type table is built once by reflection over this assembly, mapping each display type
 * to an option class and its info. Setting DisplayType replaces the option, the appearance, the
 * widget type and the data model's type from that table. Disposing a widget disposes its option,
 * appearance and data model, leaves its layer, and clears the links to it held by other widgets
 * and trigger actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AtFormula.Metadata;

namespace AtFormula
{
    /// <summary>
    /// 表示名を持つ要素
    /// </summary>
    public interface IDisplayNamed
    {
        string DisplayName { get; }
    }

    /// <summary>
    /// フォーミュラに配置されたウィジェットです。
    /// </summary>
    public partial class AtWidget : AtFormulaBase, IDisplayNamed
    {
        /// <summary>
        /// CV独自ウィジェットの種類
        /// </summary>
        public static readonly HashSet<ActualWidgetType?> CvWidgetTypes = new HashSet<ActualWidgetType?>
        {
            ActualWidgetType.CvBar, ActualWidgetType.CvGauge, ActualWidgetType.CvHist, ActualWidgetType.CvImage,
            ActualWidgetType.CvJungle, ActualWidgetType.CvLamp, ActualWidgetType.CvLine, ActualWidgetType.CvPie,
            ActualWidgetType.CvScatter, ActualWidgetType.CvSpectrum, ActualWidgetType.CvTable,
        };

        // 表示上の種類毎のオプションのクラス（WidgetOption<TInfo>の派生）と情報
        private static readonly Dictionary<WidgetType, (Type Option, WidgetInfo Info)> _optionTypes =
            typeof(AtWidget).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(IWidgetOption).IsAssignableFrom(t))
                .Select(t => (Option: t, Info: (WidgetInfo)Activator.CreateInstance(InfoTypeOf(t))))
                .ToDictionary(x => x.Info.DisplayType);

        /// <summary>
        /// Walks up the base types of an option class until it reaches a closed
        /// WidgetOption&lt;T&gt;, then returns T, the info type. For a class derived from
        /// WidgetOption&lt;X&gt; through an intermediate class, it steps past that class and
        /// returns X. Every class matched by the table query must have such a base; otherwise the
        /// walk reaches null and throws.
        /// </summary>
        private static Type InfoTypeOf(Type optionType)
        {
            while (!optionType.IsGenericType || optionType.GetGenericTypeDefinition() != typeof(WidgetOption<>))
            {
                optionType = optionType.BaseType;
            }
            return optionType.GetGenericArguments()[0];
        }

        /// <summary>
        /// 表示上の種類に対応するウィジェット情報（なければnull）
        /// </summary>
        public static WidgetInfo InfoOf(WidgetType displayType)
        {
            // Returns null for a display type that has no option class; DisplayType uses the same
            // table to decide whether to build an option.
            return _optionTypes.TryGetValue(displayType, out var x) ? x.Info : null;
        }

        private string _id;
        private string _dataModelId;
        private string _placeholderName;
        private WidgetType? _displayType;
        private ActualWidgetType? _type;
        private IWidgetOption _option;
        private AtAppearance _appearance;
        /// <summary>
        /// Null until Layer is first set; after that the setter always leaves a layer here.
        /// </summary>
        private AtLayer _layer;
        private bool _byTriggerAction;
        private TableContents_ _tableContents;
        private TextContents_ _textContents;
        private ViewSelectorContents_ _viewSelectorContents;
        private CvStubContents_ _cvStubContents;
        private ButtonContents_ _buttonContents;
        private ListContents_ _listContents;
        private Model3dContents_ _model3dContents;

        /// <summary>
        /// The constructor neither creates a data model nor places the widget on a layer or in
        /// Layout.Widgets. ReferDataModel returns null until a model with this DataModelId exists.
        /// </summary>
        public AtWidget(string id, string dataModelId)
        {
            _id = id;
            _dataModelId = dataModelId;
        }

        public string Id { get => _id; set => SetProperty(ref _id, value); }

        /// <summary>
        /// データモデルのID（ウィジェット毎に1つ）
        /// </summary>
        public string DataModelId { get => _dataModelId; set => SetProperty(ref _dataModelId, value); }

        /// <summary>
        /// PDFフォームのフィールド名
        /// </summary>
        public string PlaceholderName { get => _placeholderName; set => SetProperty(ref _placeholderName, value); }

        /// <summary>
        /// The placeholder name doubles as the display name, so DisplayName is null until a
        /// placeholder is set.
        /// </summary>
        public string DisplayName => PlaceholderName;

        /// <summary>
        /// 表示上の種類。情報を持つ種類を設定すると、その情報のオプションが作成される。
        /// </summary>
        public WidgetType? DisplayType
        {
            get => _displayType;
            set
            {
                // Setting the same type again returns early and keeps the existing option,
                // appearance and filters.
                if (!SetProperty(ref _displayType, value))
                {
                    return;
                }
                // The old option and appearance are disposed before new ones are built; the
                // properties still point at them until they are reassigned below.
                Option?.Dispose();
                Appearance?.Dispose();
                // While a formula file is loading, the filters are kept, because they come from
                // the file. Outside loading, ReferDataModel is used without a null check, so a
                // data model with this DataModelId must exist.
                if (!AtFormula.Instance.LoadingFormula)
                {
                    // 前の種類のフィルタを破棄する（ファイルから読むフィルタは残す）
                    foreach (var filter in ReferDataModel().Filters.ToList())
                    {
                        // Removal happens here because Filter's disposal does not take the filter
                        // out of Filters; the snapshot lets the loop survive that removal.
                        ReferDataModel().Filters.Remove(filter);
                        filter.Dispose();
                    }
                }
                // A null display type, or one with no table entry, yields no info. Type and the
                // data model's Type then become null, and Option and Appearance end up null.
                var found = value.HasValue && _optionTypes.ContainsKey(value.Value);
                var info = found ? _optionTypes[value.Value].Info : null;
                Type = info?.Type;
                // This runs during loading as well, so the data model must exist in both cases.
                ReferDataModel().Type = info?.DataModelType;
                // The option class is built with this widget as its only constructor argument, so
                // every option class needs a public constructor that accepts an AtWidget.
                var option = found ? (IWidgetOption)Activator.CreateInstance(_optionTypes[value.Value].Option, this) : null;
                // 外観はオプションの通知より先に置く（ビューモデルはオプションの変更で外観を読む）
                Appearance = option?.Info.CreateDefaultAppearance();
                Option = option;
                // TypeChanged goes out last, once Type, Appearance and Option all hold their new
                // values.
                AtFormula.Publish(new Interactions.TypeChanged(this));
            }
        }

        /// <summary>
        /// ウィジェットの種類
        /// </summary>
        public ActualWidgetType? Type { get => _type; set => SetProperty(ref _type, value); }

        /// <summary>
        /// Assigning Option directly does not dispose the previous option; only DisplayType and
        /// OnDispose do that.
        /// </summary>
        public IWidgetOption Option { get => _option; set => SetProperty(ref _option, value); }

        public AtAppearance Appearance { get => _appearance; set => SetProperty(ref _appearance, value); }

        /// <summary>
        /// トリガー/アクションにより値が設定されるか否か
        /// </summary>
        public bool ByTriggerAction { get => _byTriggerAction; set => SetProperty(ref _byTriggerAction, value); }

        /// <summary>
        /// ウィジェットが置かれたレイヤー。nullを設定すると、自動生成レイヤーに置かれる。
        /// </summary>
        public AtLayer Layer
        {
            get => _layer;
            set
            {
                if (value != null && value == _layer)
                {
                    return;
                }
                // The widget first leaves its old layer, which is force-deleted unless it is a
                // user-created layer, and only then is the new layer chosen.
                LeaveLayer();
                // Example: a widget with Id W1 and no layer gets a layer named ELY_W1, or ELY_W11
                // if ELY_W1 is taken. The new layer has no group.
                _layer = value ?? AtLayer.CreateLayer(AtLayer.GetUniqueLayerName(AtLayer.AUTOGEN_PREFIX + Id), null);
                _layer.Widgets.Add(this);
                // Raised by hand because the field is assigned directly rather than through
                // SetProperty.
                OnPropertyChanged(nameof(Layer));
            }
        }

        /// <summary>
        /// Replacing a contents object only swaps the reference and publishes the change; the
        /// previous object is not disposed here or in OnDispose.
        /// </summary>
        public TableContents_ TableContents { get => _tableContents; set => SetProperty(ref _tableContents, value); }

        public TextContents_ TextContents { get => _textContents; set => SetProperty(ref _textContents, value); }

        public ViewSelectorContents_ ViewSelectorContents { get => _viewSelectorContents; set => SetProperty(ref _viewSelectorContents, value); }

        public CvStubContents_ CvStubContents { get => _cvStubContents; set => SetProperty(ref _cvStubContents, value); }

        public ButtonContents_ ButtonContents { get => _buttonContents; set => SetProperty(ref _buttonContents, value); }

        public ListContents_ ListContents { get => _listContents; set => SetProperty(ref _listContents, value); }

        public Model3dContents_ Model3dContents { get => _model3dContents; set => SetProperty(ref _model3dContents, value); }

        public AtDataModel.DataModel ReferDataModel()
        {
            // Looks the model up by Id on every call instead of holding a reference, so it returns
            // null whenever no model has this widget's DataModelId.
            return AtFormula.Instance.Metadata.FindDataModelById(DataModelId);
        }

        protected override void OnDispose()
        {
            // Cleanup moves from the widget's own parts outward: option, appearance and data
            // model, then the layer, then the layout list, then the links held by others.
            Option?.Dispose();
            Appearance?.Dispose();
            // Disposing the data model also disposes its filters and removes it from
            // Metadata.DataModels; a missing model is skipped.
            ReferDataModel()?.Dispose();
            LeaveLayer();
            AtFormula.Instance.Layout.Widgets.Remove(this);
            LeaveLinks();
        }

        /// <summary>
        /// このウィジェットを名指す連携から外れる（削除されたレイヤーがウィジェットを外すように）。
        /// </summary>
        private void LeaveLinks()
        {
            // Each matching link is cleared through its setter, so every cleared link publishes
            // its own PropertyChanged interaction.
            foreach (var widget in AtFormula.Instance.Layout.Widgets)
            {
                if (widget.TableContents?.TargetWidget == this) widget.TableContents.TargetWidget = null;
                if (widget.ViewSelectorContents?.TargetWidget == this) widget.ViewSelectorContents.TargetWidget = null;
                if (widget.ListContents?.TargetWidget == this) widget.ListContents.TargetWidget = null;
            }
            // A trigger action can refer to widgets in four separate roles; each role that points
            // at this widget is cleared on its own.
            foreach (var triggerAction in AtFormula.Instance.Relation.TriggerActions)
            {
                if (triggerAction.TriggerWidget == this) triggerAction.TriggerWidget = null;
                if (triggerAction.TargetWidget == this) triggerAction.TargetWidget = null;
                if (triggerAction.ViewCarouselWidget == this) triggerAction.ViewCarouselWidget = null;
                if (triggerAction.Model3dWidget == this) triggerAction.Model3dWidget = null;
            }
        }

        /// <summary>
        /// 置かれたレイヤーから外れる。自動生成レイヤーは削除する。
        /// </summary>
        private void LeaveLayer()
        {
            _layer?.Widgets.Remove(this);
            // Groups and ELY_ layers both fail IsNonAutogenLayer, so either is force-deleted after
            // the widget leaves it, which removes that layer from the layout.
            if (_layer != null && !AtLayer.IsNonAutogenLayer(_layer))
            {
                _layer.Delete(true);
            }
        }

        #region オブジェクトキー
        /// <summary>
        /// PropertyFromObjectKey checks the user prefix before the system prefix.
        /// </summary>
        private const string SystemKeyPrefix = "properties.";
        private const string UserKeyPrefix = "userAttributes.";

        /// <summary>
        /// オブジェクトキーからプロパティ名を取り出す
        /// </summary>
        public static string PropertyFromObjectKey(string objectKey)
        {
            // Example: userAttributes.Mass gives Mass, properties.Name gives Name, and a key with
            // neither prefix comes back unchanged. Null gives null.
            if (objectKey == null)
            {
                return null;
            }
            if (objectKey.StartsWith(UserKeyPrefix))
            {
                return objectKey.Substring(UserKeyPrefix.Length);
            }
            return objectKey.StartsWith(SystemKeyPrefix) ? objectKey.Substring(SystemKeyPrefix.Length) : objectKey;
        }

        public static string ToUserObjectKey(string property)
        {
            return UserKeyPrefix + property;
        }

        public static string ToSystemObjectKey(string property)
        {
            return SystemKeyPrefix + property;
        }

        public static bool IsUserPropertyKey(string objectKey)
        {
            // Unlike PropertyFromObjectKey, this has no null check, so objectKey must not be null.
            return objectKey.StartsWith(UserKeyPrefix);
        }
        #endregion

        #region コンテンツ
        /// <summary>
        /// 表ウィジェットの内容
        /// </summary>
        public class TableContents_ : AtFormulaBase
        {
            private AtWidget _targetWidget;
            private bool _isShowEmptyTableAtStartup;

            /// <summary>
            /// Each Column adds itself here in its constructor and removes itself when disposed.
            /// </summary>
            public ObservableCollection<Column> Columns { get; } = new ObservableCollection<Column>();

            /// <summary>
            /// 起動時に空の表を表示するか否か
            /// </summary>
            public bool IsShowEmptyTableAtStartup { get => _isShowEmptyTableAtStartup; set => SetProperty(ref _isShowEmptyTableAtStartup, value); }

            /// <summary>
            /// 連携先のウィジェット
            /// </summary>
            public AtWidget TargetWidget { get => _targetWidget; set => SetProperty(ref _targetWidget, value); }

            protected override void OnDispose()
            {
                // The snapshot is needed because each column's OnDispose removes it from Columns.
                foreach (var column in Columns.ToList())
                {
                    column.Dispose();
                }
            }
        }

        /// <summary>
        /// 表の列
        /// </summary>
        public class Column : AtFormulaBase
        {
            private string _objectKey;
            private string _title;
            private bool _showInfo;
            private string _size;

            public Column(TableContents_ tableContents)
            {
                // The owning contents is fixed at construction. Because the column adds itself,
                // creating a Column is enough to place it in the table.
                TableContents = tableContents;
                tableContents.Columns.Add(this);
            }

            public TableContents_ TableContents { get; }

            public string ObjectKey { get => _objectKey; set => SetProperty(ref _objectKey, value); }

            public string Title { get => _title; set => SetProperty(ref _title, value); }

            public bool ShowInfo { get => _showInfo; set => SetProperty(ref _showInfo, value); }

            /// <summary>
            /// 列幅（%、または*）
            /// </summary>
            public string Size { get => _size; set => SetProperty(ref _size, value); }

            protected override void OnDispose()
            {
                TableContents.Columns.Remove(this);
            }
        }

        /// <summary>
        /// テキストウィジェットの内容
        /// </summary>
        public class TextContents_ : AtFormulaBase
        {
            private bool _editable;

            public bool Editable { get => _editable; set => SetProperty(ref _editable, value); }
        }

        /// <summary>
        /// ビューセレクターの内容
        /// </summary>
        public class ViewSelectorContents_ : AtFormulaBase
        {
            private AtWidget _targetWidget;
            private bool _showViewOwnerName;
            private bool _filteringEnabled;
            private bool _printingEnabled;
            private bool _shiftLbcToHide;

            /// <summary>
            /// Cleared by LeaveLinks when the widget it points at is disposed.
            /// </summary>
            public AtWidget TargetWidget { get => _targetWidget; set => SetProperty(ref _targetWidget, value); }

            public bool ShowViewOwnerName { get => _showViewOwnerName; set => SetProperty(ref _showViewOwnerName, value); }

            public bool FilteringEnabled { get => _filteringEnabled; set => SetProperty(ref _filteringEnabled, value); }

            public bool PrintingEnabled { get => _printingEnabled; set => SetProperty(ref _printingEnabled, value); }

            public bool ShiftLbcToHide { get => _shiftLbcToHide; set => SetProperty(ref _shiftLbcToHide, value); }
        }

        /// <summary>
        /// ボタンの内容
        /// </summary>
        public class ButtonContents_ : AtFormulaBase
        {
            private string _buttonLabel;

            public string ButtonLabel { get => _buttonLabel; set => SetProperty(ref _buttonLabel, value); }
        }

        /// <summary>
        /// 注記一覧の内容
        /// </summary>
        public class ListContents_ : AtFormulaBase
        {
            private AtWidget _targetWidget;
            private bool _selectPmiWhenSelectedInTarget;
            private bool _highlightSelectedPmiInTarget;

            /// <summary>
            /// Also cleared by LeaveLinks when the target widget is disposed.
            /// </summary>
            public AtWidget TargetWidget { get => _targetWidget; set => SetProperty(ref _targetWidget, value); }

            public bool SelectPmiWhenSelectedInTarget { get => _selectPmiWhenSelectedInTarget; set => SetProperty(ref _selectPmiWhenSelectedInTarget, value); }

            public bool HighlightSelectedPmiInTarget { get => _highlightSelectedPmiInTarget; set => SetProperty(ref _highlightSelectedPmiInTarget, value); }
        }

        /// <summary>
        /// 3Dモデルの内容
        /// </summary>
        public class Model3dContents_ : AtFormulaBase
        {
            private bool _showPmi;
            private DefaultViewTypeOption _defaultViewType;
            private string _defaultViewName;
            private bool _changeView;
            private bool _openURL;
            private bool _openFile;
            private bool _openOriginalLocation;
            private bool _attachPmiLinkedFiles;
            private bool _fitSelectedComponent;
            private bool _fitSelectedPmi;

            /// <summary>
            /// Each flag below is stored independently, with no checks between them; all of them
            /// start false.
            /// </summary>
            public bool ShowPmi { get => _showPmi; set => SetProperty(ref _showPmi, value); }

            public DefaultViewTypeOption DefaultViewType { get => _defaultViewType; set => SetProperty(ref _defaultViewType, value); }

            public string DefaultViewName { get => _defaultViewName; set => SetProperty(ref _defaultViewName, value); }

            public bool ChangeView { get => _changeView; set => SetProperty(ref _changeView, value); }

            public bool OpenURL { get => _openURL; set => SetProperty(ref _openURL, value); }

            public bool OpenFile { get => _openFile; set => SetProperty(ref _openFile, value); }

            public bool OpenOriginalLocation { get => _openOriginalLocation; set => SetProperty(ref _openOriginalLocation, value); }

            public bool AttachPmiLinkedFiles { get => _attachPmiLinkedFiles; set => SetProperty(ref _attachPmiLinkedFiles, value); }

            public bool FitSelectedComponent { get => _fitSelectedComponent; set => SetProperty(ref _fitSelectedComponent, value); }

            public bool FitSelectedPmi { get => _fitSelectedPmi; set => SetProperty(ref _fitSelectedPmi, value); }
        }
        #endregion
    }
}
