/*
 * Table-like widget options that keep a widget's column definitions and the filters of the data
 * model it refers to. The constructor reuses the widget's column container or creates one, and
 * disposing detaches it from the widget. Columns are created against that container and removed by
 * disposing them. Filters live in the referred data model's collection. Subclasses add PMI
 * filtering, a CSV startup flag, or two fixed key/value columns.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace AtFormula
{
    /// <summary>
    /// 表示ウィジェットのためのクラスです
    /// </summary>
    public class TableWidgetOption<T> : WidgetOption<T>, ITableWidgetOption where T : Metadata.WidgetInfo, new()
    {

        public TableWidgetOption(AtWidget widget) : base(widget)
        {
            TableContents = widget.TableContents != null ? widget.TableContents : new AtWidget.TableContents_();
            // Carousel widgets are not given the container, so a newly created one lives only in
            // this option.
            if (widget.Type != ActualWidgetType.Carousel)
            {
                widget.TableContents = TableContents;
            }
        }

        protected override void OnDispose()
        {
            // Clears the reference the constructor attached, before the base disposal runs.
            Widget.TableContents = null;
            base.OnDispose();
        }

        //
        // カラム(表示列)項目
        //
        protected AtWidget.TableContents_ TableContents { get; }
        public ObservableCollection<AtWidget.Column> Columns
        {
            get { return TableContents.Columns; }
        }

        public void AddColumn()
        {
            // The new column is not stored here, so adding it to Columns depends on the Column
            // constructor receiving TableContents.
            new AtWidget.Column(TableContents);
        }
        public void DeleteColumn(AtWidget.Column column)
        {
            // A null column is ignored; removal from Columns depends on the column's own Dispose.
            column?.Dispose();
        }
        /// <summary>
        /// The column must be in Columns. Example with 3 columns: moving index 0 up gives -1,
        /// clamped to 0, so nothing moves and 0 is returned; moving index 1 down returns 2.
        /// </summary>
        public int MoveColumn(AtWidget.Column column, bool up)
        {
            var columns = TableContents.Columns;

            // カラムの位置を取得
            var from = columns.IndexOf(column);

            // 移動先を算出
            var to = from + (up ? -1 : 1);

            // 移動先が上下限に達している場合は、無移動にする
            if (to < 0) to = 0;
            if (to > columns.Count - 1) to = columns.Count - 1;

            // カラムを移動
            if (from != to)
            {
                columns.Move(from, to);
            }

            // 最新の移動先（カラムの位置）を戻す
            return to;
        }

        //
        // フィルター項目
        //
        public ObservableCollection<AtDataModel.Filter> Filters
        {
            get { return _widget.ReferDataModel().Filters; }
        }
        public void AddFilter()
        {
            // New filters start with an empty string and go straight into the data model's
            // collection, so every widget using that model sees them.
            _widget.ReferDataModel().Filters.Add(new AtDataModel.Filter(""));
        }
        public void DeleteFilter(AtDataModel.Filter filter)
        {
            // Null is ignored; otherwise the filter is removed from the collection before it is
            // disposed.
            if (filter == null) return;
            _widget.ReferDataModel().Filters.Remove(filter);
            filter.Dispose();
        }

    }

    public class ViewCarouselOption : TableWidgetOption<Metadata.ViewCarouselInfo>
    {
        public ViewCarouselOption(AtWidget widget) : base(widget)
        {
        }
    }

    /// <summary>
    /// BoMテーブルのクラスです
    /// </summary>
    public class BoMTableOption : TableWidgetOption<Metadata.BoMTableInfo>
    {
        public BoMTableOption(AtWidget widget) : base(widget)
        {
        }
    }
}

namespace AtFormula
{
    /// <summary>
    /// PMI表のクラスです
    /// </summary>
    public class PMITableOption : TableWidgetOption<Metadata.PMITableInfo>
    {
        public PMITableOption(AtWidget widget) : base(widget)
        {
            // Built from the same referred data model that supplies Filters.
            PmiFilter = new PMIFilterOption(widget.ReferDataModel());
        }

        /// <summary>
        /// PMIの種類による絞り込み
        /// </summary>
        public PMIFilterOption PmiFilter { get; }
    }

    /// <summary>
    /// CSV表のクラスです
    /// </summary>
    public class CSVTableOption : TableWidgetOption<Metadata.CSVTableInfo>
    {
        public CSVTableOption(AtWidget widget) : base(widget)
        {
        }

        /// <summary>
        /// 起動時に空の表を表示するか否か
        /// </summary>
        public bool IsShowEmptyTableAtStartup
        {
            get => TableContents.IsShowEmptyTableAtStartup;
            set
            {
                TableContents.IsShowEmptyTableAtStartup = value;
                // Raised after the value is stored in TableContents, so listeners read the new
                // value.
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// ユーザー属性表のクラスです。キーと値の2列を持ちます。
    /// </summary>
    public class UserAttributeTableOption : TableWidgetOption<Metadata.UserAttributeTableInfo>
    {
        public UserAttributeTableOption(AtWidget widget) : base(widget)
        {
            // Columns are seeded only when the list is empty, so columns that already exist are
            // kept as they are.
            if (Columns.Count == 0)
            {
                // ToString().ToLower() turns the enum members into the keys "key" and "value".
                new AtWidget.Column(TableContents) { ObjectKey = UserAttributeHeaderKey.Key.ToString().ToLower() };
                new AtWidget.Column(TableContents) { ObjectKey = UserAttributeHeaderKey.Value.ToString().ToLower() };
            }
        }

        /// <summary>
        /// Key and value are found by position, so moving columns with MoveColumn changes which
        /// column each property returns.
        /// </summary>
        public AtWidget.Column KeyColumn => Columns[0];

        public AtWidget.Column ValueColumn => Columns[1];
    }
}
