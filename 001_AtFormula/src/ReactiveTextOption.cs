/*
 * Text widget option for reactive text that makes the widget's text contents non-editable once the
 * base setup has run.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class ReactiveTextOption : TextWidgetOption<ReactiveTextInfo>
    {
        public ReactiveTextOption(AtWidget widget)
            : base(widget)
        {
            widget.TextContents.Editable = false;
        }
    }
}
