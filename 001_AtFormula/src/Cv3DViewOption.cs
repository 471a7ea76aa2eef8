/*
 * Option for a 3D view widget that, when it creates fresh stub contents for the widget, marks its
 * selection, fit, rendering, color-map, view-mode, reload and pop-up menu controls as shown.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class Cv3DViewOption : CvWidgetOption<Cv3DViewInfo>
    {
        public Cv3DViewOption(AtWidget widget)
            : base(widget)
        {
        }

        /// <summary>
        /// Called from the CvWidgetOption constructor only when the widget had no stub contents
        /// yet, so these flags are written once per new contents object and existing contents stay
        /// unchanged.
        /// </summary>
        protected override void OnInitContents()
        {
            this.CvStubContents.IsClearSelectionButtonShown = true;
            this.CvStubContents.IsFitModeSelectorShown = true;
            this.CvStubContents.IsRenderingModeComboBoxShown = true;
            this.CvStubContents.IsAssemblyColorMapComboBoxShown = true;
            this.CvStubContents.IsSingleViewModeControllerShown = true;
            this.CvStubContents.IsPopUpMenuButtonShown = true;
            this.CvStubContents.IsPopUpMenuShowPMIShown = true;
            this.CvStubContents.IsPopUpMenuShowUnselectedPartsShown = true;
            this.CvStubContents.IsPopUpMenuShowGvtExcludeShown = true;
            this.CvStubContents.IsPopUpMenuHighlightWithTransparentFacesShown = true;
            this.CvStubContents.IsReloadButtonShown = true;
            this.CvStubContents.IsShowPmiAtStartUpShown = true;
        }
    }
}
