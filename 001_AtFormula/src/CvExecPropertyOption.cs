/*
 * Execution property widget option that sets no stub flags of its own.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvExecPropertyOption : CvWidgetOption<CvExecPropertyInfo>
    {
        public CvExecPropertyOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
