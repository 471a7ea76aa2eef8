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
}
