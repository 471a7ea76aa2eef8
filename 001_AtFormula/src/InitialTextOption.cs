/*
 * Initial text widget option; its type argument is all that sets it apart from its base.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class InitialTextOption : TextWidgetOption<InitialTextInfo>
    {
        public InitialTextOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
