/*
 * Option for a component summary widget that shows the diff-only and filter check boxes and the
 * name search box.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvComponentSummaryOption : CvWidgetOption<CvComponentSummaryInfo>
    {
        public CvComponentSummaryOption(AtWidget widget)
            : base(widget)
        {
        }

        /// <summary>
        /// Runs only when the constructor created new stub contents, not when it reused the
        /// widget's.
        /// </summary>
        protected override void OnInitContents()
        {
            this.CvStubContents.IsShowDiffOnlyCheckBoxShown = true;
            this.CvStubContents.IsFilterAssemblyCheckBoxShown = true;
            this.CvStubContents.IsFilterPartCheckBoxShown = true;
            this.CvStubContents.IsSearchNameTextBoxShown = true;
        }
    }
}
