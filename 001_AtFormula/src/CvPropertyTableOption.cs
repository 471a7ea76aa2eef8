/*
 * Property table widget option that sets no stub flags of its own.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvPropertyTableOption : CvWidgetOption<CvPropertyTableInfo>
    {
        public CvPropertyTableOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
