/*
 * Describes the three image widgets, each naming only its embedded JSON resource. None of them
 * overrides CreateDefaultAppearance, so all of them get null from WidgetInfo and have no default
 * appearance.
 */
namespace AtFormula.Metadata
{
    /// <summary>
    /// 初期値画像ウィジェット情報
    /// </summary>
    public class InitialImageInfo : WidgetInfo
    {
        public InitialImageInfo() : base("InitialImage.json")
        {
        }
    }

    /// <summary>
    /// 動的画像ウィジェット情報
    /// </summary>
    public class ViewImageInfo : WidgetInfo
    {
        public ViewImageInfo() : base("ViewImage.json")
        {
        }
    }

    /// <summary>
    /// 静的画像ウィジェット情報
    /// </summary>
    public class StaticImageInfo : WidgetInfo
    {
        public StaticImageInfo() : base("StaticImage.json")
        {
        }
    }
}
