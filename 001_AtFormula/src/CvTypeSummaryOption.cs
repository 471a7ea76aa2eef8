/*
 * Option for a type summary widget that shows the diff-only check box and the geometry, PMI and
 * attribute filter check boxes.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvTypeSummaryOption : CvWidgetOption<CvTypeSummaryInfo>
    {
        public CvTypeSummaryOption(AtWidget widget)
            : base(widget)
        {
        }

        /// <summary>
        /// Runs only for newly created stub contents, never for contents reused from the widget.
        /// </summary>
        protected override void OnInitContents()
        {
            this.CvStubContents.IsShowDiffOnlyCheckBoxShown = true;
            this.CvStubContents.IsFilterGeometryCheckBoxShown = true;
            this.CvStubContents.IsFilterPMICheckBoxShown = true;
            this.CvStubContents.IsFilterAttributesCheckBoxShown = true;
        }
    }
}
