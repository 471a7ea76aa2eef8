/*
 * Validation setting widget option that sets no stub flags of its own.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvValidationSettingOption : CvWidgetOption<CvValidationSettingInfo>
    {
        public CvValidationSettingOption(AtWidget widget)
            : base(widget)
        {
        }
    }
}
