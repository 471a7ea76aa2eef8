/*
 * Describes the 3D model widget, loading its settings from Model3d.json. Unlike the base
 * WidgetInfo, it gives the widget a default appearance built from the current layout of
 * AtFormula.Instance.
 */
namespace AtFormula.Metadata
{
    /// <summary>
    /// 3Dビューウィジェット情報
    /// </summary>
    public class Model3dInfo : WidgetInfo
    {
        public Model3dInfo() : base("Model3d.json")
        {

        }
        /// <summary>
        /// デフォルトの外観情報を作成する。(3Dのみの独自実装)
        /// </summary>
        /// <remarks>
        /// デフォルトなし(STL等)はnullを返却する。
        /// </remarks>
        /// <returns>デフォルト外観情報。</returns>
        public override AtAppearance CreateDefaultAppearance()
        {
            return new AtAppearance(AtFormula.Instance.Layout);
        }
    }
}
