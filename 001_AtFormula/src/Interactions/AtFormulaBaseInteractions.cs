namespace AtFormula.Interactions
{
    /// <summary>
    /// データソースが変更されたことを表す。
    /// </summary>
    public class DataSourceChanged
    {
        /// <summary>
        /// 対象の要素。
        /// </summary>
        public AtFormulaBase Item { get; private set; }

        /// <summary>
        /// 設定後のデータソース。
        /// </summary>
        public AtDataSource DataSource { get; private set; }

        /// <summary>
        /// 設定前データソース。
        /// </summary>
        public AtDataSource DataSourcePrev { get; private set; }

        /// <summary>
        /// Both the new and the previous source are kept so that a handler can compare them.
        /// Nothing here checks either one for null.
        /// </summary>
        public DataSourceChanged(AtFormulaBase item, AtDataSource dataSource, AtDataSource dataSourcePrev)
        {
            Item = item;
            DataSource = dataSource;
            DataSourcePrev = dataSourcePrev;
        }
    }

    /// <summary>
    /// プロパティが変更されたことを表す。
    /// </summary>
    public class PropertyChanged
    {
        /// <summary>
        /// 対象の要素。
        /// </summary>
        public AtFormulaBase Item { get; private set; }

        /// <summary>
        /// プロパティ名。
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// The property name is stored as given. Nothing checks it against the actual members of
        /// Item.
        /// </summary>
        public PropertyChanged(AtFormulaBase item, string propertyName)
        {
            Item = item;
            PropertyName = propertyName;
        }
    }

    /// <summary>
    /// 削除されたことを表す。
    /// </summary>
    public class Deleted
    {
        /// <summary>
        /// 対象の要素。
        /// </summary>
        public AtFormulaBase Item { get; private set; }

        public Deleted(AtFormulaBase item)
        {
            Item = item;
        }
    }

    /// <summary>
    /// Id（更新前値）を表す。
    /// </summary>
    public class IdChanged
    {
        /// <summary>
        /// 対象の要素。
        /// </summary>
        public AtFormulaBase Item { get; private set; }

        /// <summary>
        /// 更新前のId。
        /// </summary>
        public string PrevId { get; private set; }

        /// <summary>
        /// PrevId is null when the caller leaves out the previous id, so handlers must accept a
        /// null PrevId.
        /// </summary>
        public IdChanged(AtFormulaBase item, string prevId = null)
        {
            Item = item;
            PrevId = prevId;
        }
    }

    /// <summary>
    /// ファイルが読み込まれたことを表す。
    /// </summary>
    public class Loaded
    {
        /// <summary>
        /// 読み込まれたファイルのAtFormulaを返す。
        /// </summary>
        public AtFormula Item { get => AtFormula.Instance; }
    }

    /// <summary>
    /// 種類が変更されたことを表す。
    /// </summary>
    public class TypeChanged
    {
        /// <summary>
        /// 対象の要素。
        /// </summary>
        public AtFormulaBase Item { get; private set; }

        /// <summary>
        /// Only the element is carried. The previous type is not recorded, so handlers can see only
        /// the current type.
        /// </summary>
        public TypeChanged(AtFormulaBase item)
        {
            Item = item;
        }
    }
}
