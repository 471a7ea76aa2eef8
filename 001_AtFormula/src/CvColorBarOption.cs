/*
 * Color bar widget option that sets no stub flags of its own.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvColorBarOption : CvWidgetOption<CvColorBarInfo>
    {
        public CvColorBarOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
