/*
 * Holds a widget's data model, its filters and its image view options as notifying objects built
 * on AtFormulaBase. A DataModel adds itself to the shared metadata's DataModels list when it is
 * constructed. On disposal it first disposes its filters and then removes itself from that list.
 * Changing DataSource raises notices for both DataSource and DataSourceId, and publishes a
 * DataSourceChanged interaction carrying the new and previous source. Filter and OptionList are
 * plain property bags whose setters publish through the shared notification stream.
 */
using System.Collections.ObjectModel;
using System.Linq;
using AtFormula.Metadata;

namespace AtFormula.AtDataModel
{
    /// <summary>
    /// ウィジェットが表示するデータのモデルです。ウィジェット毎に1つあります。
    /// </summary>
    public class DataModel : AtFormulaBase
    {
        private string _id;
        private DataType? _type;
        private AtDataSource _dataSource;
        private OptionList _options;

        /// <summary>
        /// Constructing a model has a side effect: it is added to
        /// AtFormula.Instance.Metadata.DataModels at once, so FindDataModelById can find it by this
        /// Id straight away.
        /// </summary>
        public DataModel(string id)
        {
            _id = id;
            AtFormula.Instance.Metadata.DataModels.Add(this);
        }

        public string Id { get => _id; set => SetProperty(ref _id, value); }

        public DataType? Type { get => _type; set => SetProperty(ref _type, value); }

        /// <summary>
        /// データソースのID
        /// </summary>
        public string DataSourceId => _dataSource?.Id;

        /// <summary>
        /// DataSourceId has no field of its own and is computed from this property, so it is null
        /// while no source is set.
        /// </summary>
        public AtDataSource DataSource
        {
            get => _dataSource;
            set
            {
                // The old source is read before SetProperty overwrites the field, so
                // DataSourceChanged can report both ends of the change.
                var prev = _dataSource;
                if (SetProperty(ref _dataSource, value))
                {
                    // SetProperty announced only DataSource, so the derived DataSourceId needs its
                    // own notice. Setting the same source again makes SetProperty return false,
                    // and nothing is published.
                    OnDataSourceIdChanged();
                    AtFormula.Publish(new Interactions.DataSourceChanged(this, value, prev));
                }
            }
        }

        /// <summary>
        /// Internal so that AtDataSource can call it for every model bound to it when the source's
        /// Id changes. In that case DataSourceId changes even though no field of this model does.
        /// </summary>
        internal void OnDataSourceIdChanged()
        {
            OnPropertyChanged(nameof(DataSourceId));
        }

        public ObservableCollection<Filter> Filters { get; } = new ObservableCollection<Filter>();

        public OptionList Options { get => _options; set => SetProperty(ref _options, value); }

        protected override void OnDispose()
        {
            // Iterates over a snapshot, so Filters can change while the filters are being disposed
            // without breaking the enumeration.
            foreach (var filter in Filters.ToList())
            {
                filter.Dispose();
            }
            // The filters are disposed first, so their Deleted notices go out while the model is
            // still listed. The model's own Deleted notice follows from Dispose after this method
            // returns.
            AtFormula.Instance.Metadata.DataModels.Remove(this);
        }
    }

    /// <summary>
    /// データモデルの絞り込み条件です。
    /// </summary>
    public class Filter : AtFormulaBase
    {
        private string _objectKey;
        private string _filterString;
        private string _filterType;
        private bool _isPriorityFilter;

        /// <summary>
        /// Unlike DataModel, a new Filter is not registered anywhere; it only becomes part of a
        /// model once it is added to that model's Filters.
        /// </summary>
        public Filter(string objectKey)
        {
            _objectKey = objectKey;
        }

        public string ObjectKey { get => _objectKey; set => SetProperty(ref _objectKey, value); }

        public string FilterString { get => _filterString; set => SetProperty(ref _filterString, value); }

        public string FilterType { get => _filterType; set => SetProperty(ref _filterType, value); }

        /// <summary>
        /// 優先フィルタ（トリガー/アクションで設定される）か否か
        /// </summary>
        public bool IsPriorityFilter { get => _isPriorityFilter; set => SetProperty(ref _isPriorityFilter, value); }

        /// <summary>
        /// 複数値の絞り込み条件（PMIの種類等）
        /// </summary>
        public ObservableCollection<string> FilterStrings { get; } = new ObservableCollection<string>();
    }

    /// <summary>
    /// 画像ウィジェットのビュー指定です。
    /// </summary>
    public class OptionList : AtFormulaBase
    {
        private string _viewName;
        private string _componentName;

        public string ViewName { get => _viewName; set => SetProperty(ref _viewName, value); }

        public string ComponentName { get => _componentName; set => SetProperty(ref _componentName, value); }
    }
}
