/*
 * Plain text widget option; its type argument is all that sets it apart from its base.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class PlainTextOption : TextWidgetOption<PlainTextInfo>
    {
        public PlainTextOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
