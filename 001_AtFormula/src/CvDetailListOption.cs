/*
 * Option for a detail list widget that shows the prev/next buttons, the diff-only and filter check
 * boxes, and the model view combo box. It also enables a group list and an element list, each with
 * its own pop-up menu and menu items.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvDetailListOption : CvWidgetOption<CvDetailListInfo>
    {
        public CvDetailListOption(AtWidget widget)
            : base(widget)
        {
        }

        /// <summary>
        /// Runs only when the base constructor has just created the stub contents, so reused
        /// contents keep whatever flags they already had.
        /// </summary>
        protected override void OnInitContents()
        {
            this.CvStubContents.IsPrevButtonShown = true;
            this.CvStubContents.IsNextButtonShown = true;
            this.CvStubContents.IsShowDiffOnlyCheckBoxShown = true;
            this.CvStubContents.IsFilterGeometryCheckBoxShown = true;
            this.CvStubContents.IsFilterPMICheckBoxShown = true;
            this.CvStubContents.IsFilterAttributesCheckBoxShown = true;
            this.CvStubContents.IsModelViewComboBoxShown = true;
            // Each list, its pop-up menu and every item of that menu has a separate flag, and all
            // of them are switched on together here.
            this.CvStubContents.IsGroupListShown = true;
            this.CvStubContents.IsGroupListPopUpMenuShown = true;
            this.CvStubContents.IsGroupListPopUpMenuAddShown = true;
            this.CvStubContents.IsGroupListPopUpMenuEditShown = true;
            this.CvStubContents.IsGroupListPopUpMenuRemoveShown = true;
            this.CvStubContents.IsElementListShown = true;
            this.CvStubContents.IsElementListPopUpMenuShown = true;
            this.CvStubContents.IsElementListPopUpMenuMoveToGroupShown = true;
            this.CvStubContents.IsElementListPopUpMenuCopyToGroupShown = true;
            this.CvStubContents.IsElementListPopUpMenuRemoveFromGroupShown = true;
        }
    }
}
