/*
 * Describes the text widgets, where each subclass only hands its JSON resource name to the
 * abstract TextInfo. TextInfo adds nothing to WidgetInfo, so every text widget here returns null
 * for both its default appearance and its default header appearance.
 */
namespace AtFormula.Metadata
{
    /// <summary>
    /// 初期値テキストウィジェット情報
    /// </summary>
    public class InitialTextInfo : TextInfo
    {
        public InitialTextInfo() : base("InitialText.json")
        {
        }
    }

    /// <summary>
    /// 静的テキストウィジェット情報
    /// </summary>
    public class PlainTextInfo : TextInfo
    {
        public PlainTextInfo() : base("PlainText.json")
        {
        }
    }

    /// <summary>
    /// 動的テキストウィジェット：モデル属性テキスト
    /// </summary>
    public class ModelAttributeTextInfo : TextInfo
    {
        public ModelAttributeTextInfo() : base("ModelAttributeText.json")
        {

        }
    }

    /// <summary>
    /// 動的テキストウィジェット：リアクティブテキスト
    /// </summary>
    public class ReactiveTextInfo : TextInfo
    {
        public ReactiveTextInfo() : base("ReactiveText.json")
        {
        }
    }

    /// <summary>
    /// テキストウィジェット情報の基底
    /// </summary>
    /// <remarks>
    /// デフォルトの外観情報は持たない。
    /// </remarks>
    public abstract class TextInfo : WidgetInfo
    {
        /// <summary>
        /// The resource name is passed through unchanged, and all JSON loading happens in the
        /// WidgetInfo constructor.
        /// </summary>
        public TextInfo(string resource) : base(resource)
        {
        }
    }
}
