/*
 * Describes the table-like widgets, each named by its embedded JSON resource, over the abstract
 * TableInfo base that gives every table a default appearance from the current layout. PMITableInfo
 * alone adjusts that default by turning on the CAD font, so its appearance is the shared base step
 * followed by one change.
 */
namespace AtFormula.Metadata
{
    /// <summary>
    /// BoM表ウィジェット情報
    /// </summary>
    public class BoMTableInfo : TableInfo
    {
        public BoMTableInfo() : base("BoMTable.json")
        {

        }
    }

    /// <summary>
    /// CSV表ウィジェット情報
    /// </summary>
    public class CSVTableInfo : TableInfo
    {
       public CSVTableInfo() : base("CSVTable.json")
        {

        }
    }

    /// <summary>
    /// ユーザー属性表ウィジェット情報
    /// </summary>
    public class UserAttributeTableInfo : TableInfo
    {
        public UserAttributeTableInfo() : base("UserAttributeTable.json")
        {

        }
    }

    /// <summary>
    /// 図形ビュー表ウィジェット情報
    /// </summary>
    public class PMITableInfo : TableInfo
    {
        public PMITableInfo() : base("PMITable.json")
        {
        }
        /// <summary>
        /// デフォルトの外観情報を作成する。(CAD特有のフォントを使用する。)
        /// </summary>
        /// <remarks>
        /// デフォルトなし(STL等)はnullを返却する。
        /// </remarks>
        /// <returns>デフォルト外観情報。</returns>
        public override AtAppearance CreateDefaultAppearance()
        {
            // This starts from TableInfo's result, which is always a new non-null appearance.
            // Setting the flag directly therefore cannot hit null and does not affect other
            // tables' defaults.
            var result = base.CreateDefaultAppearance();
            result.UseCadFont = true;
            return result;
        }
    }

    /// <summary>
    /// ビューカルーセルウィジェット情報
    /// </summary>
    public class ViewCarouselInfo : TableInfo
    {
        public ViewCarouselInfo() : base("ViewCarousel.json")
        {
        }
    }

    /// <summary>
    /// 表ウィジェット情報の基底
    /// </summary>
    public abstract class TableInfo : WidgetInfo
    {
        public TableInfo(string resource) : base(resource)
        {
        }

        /// <summary>
        /// デフォルトの外観情報を作成する。
        /// </summary>
        /// <returns>デフォルト外観情報。</returns>
        public override AtAppearance CreateDefaultAppearance()
        {
            // Every table widget here uses this unchanged, except PMITableInfo, which builds on
            // it.
            return new AtAppearance(AtFormula.Instance.Layout);
        }
    }
}
