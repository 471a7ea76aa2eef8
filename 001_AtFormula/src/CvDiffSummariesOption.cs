/*
 * Option for a diff summaries widget that shows the pass/fail result and the geometry, PMI and
 * attribute counts.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvDiffSummariesOption : CvWidgetOption<CvDiffSummariesInfo>
    {
        public CvDiffSummariesOption(AtWidget widget)
            : base(widget)
        {
        }

        /// <summary>
        /// Only new stub contents get these flags; reused contents are left as they are.
        /// </summary>
        protected override void OnInitContents()
        {
            this.CvStubContents.IsPassFailShown = true;
            this.CvStubContents.IsNumGeometryShown = true;
            this.CvStubContents.IsNumPMIShown = true;
            this.CvStubContents.IsNumAttributesShown = true;
        }
    }
}
