/*
 * Assembly tree widget option that sets no stub flags of its own.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvAssemblyTreeOption : CvWidgetOption<CvAssemblyTreeInfo>
    {
        public CvAssemblyTreeOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
