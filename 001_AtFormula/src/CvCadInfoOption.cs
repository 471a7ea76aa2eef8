/*
 * CAD info widget option that sets no stub flags of its own.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvCadInfoOption : CvWidgetOption<CvCadInfoInfo>
    {
        public CvCadInfoOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
