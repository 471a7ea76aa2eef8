/*
 * Text filter option types: a generic base that implements ITextFilterWidgetOption, and
 * TextFilterOption, which derives from WidgetOption directly rather than from that base.
 */
namespace AtFormula
{
    /// <summary>
    /// 表示ウィジェットのためのクラスです
    /// </summary>
    public class TextFilterWidgetOption<T> : WidgetOption<T>, ITextFilterWidgetOption where T : Metadata.WidgetInfo, new()
    {

        public TextFilterWidgetOption(AtWidget widget) : base(widget)
        {
        }
    }

    public class TextFilterOption : WidgetOption<Metadata.TextFilterInfo>
    {
        public TextFilterOption(AtWidget widget) : base(widget)
        {
        }
    }
}
