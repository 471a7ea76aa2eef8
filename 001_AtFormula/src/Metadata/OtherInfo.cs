/*
 * Declares widget descriptions that each pass the name of a JSON file to WidgetInfo. Three of them
 * override the default appearance with an AtAppearance built on the current layout; the notes list
 * one keeps whatever WidgetInfo provides.
 */
namespace AtFormula.Metadata
{
    /// <summary>
    /// ビューセレクターウィジェット情報
    /// </summary>
    public class ViewSelectorInfo : WidgetInfo
    {
        public ViewSelectorInfo() : base("ViewSelector.json")
        {
        }

        /// <summary>
        /// デフォルトの外観情報を作成する。
        /// </summary>
        /// <returns>デフォルト外観情報。</returns>
        public override AtAppearance CreateDefaultAppearance()
        {
            // A new appearance is created on each call from AtFormula.Instance.Layout, so the
            // instance and its layout must exist by the time a default is requested.
            return new AtAppearance(AtFormula.Instance.Layout);
        }
    }

    /// <summary>
    /// テキストフィルターウィジェット情報
    /// </summary>
    public class TextFilterInfo : WidgetInfo
    {
        public TextFilterInfo() : base("TextFilter.json")
        {
        }

        /// <summary>
        /// デフォルトの外観情報を作成する。
        /// </summary>
        /// <returns>デフォルト外観情報。</returns>
        public override AtAppearance CreateDefaultAppearance()
        {
            return new AtAppearance(AtFormula.Instance.Layout);
        }
    }

    /// <summary>
    /// ボタンウィジェット情報
    /// </summary>
    public class ButtonInfo : WidgetInfo
    {
        public ButtonInfo() : base("Button.json")
        {
        }

        /// <summary>
        /// デフォルトの外観情報を作成する。
        /// </summary>
        /// <returns>デフォルト外観情報。</returns>
        public override AtAppearance CreateDefaultAppearance()
        {
            return new AtAppearance(AtFormula.Instance.Layout);
        }
    }

    /// <summary>
    /// 注記一覧ウィジェット情報
    /// </summary>
    public class NotesListInfo : WidgetInfo
    {
        /// <summary>
        /// There is no CreateDefaultAppearance override here, so notes lists use the base
        /// WidgetInfo behavior.
        /// </summary>
        public NotesListInfo() : base("NotesList.json")
        {
        }
    }
}
