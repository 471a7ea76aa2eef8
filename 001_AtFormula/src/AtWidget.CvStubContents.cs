/*
 * Adds to AtWidget a nested class holding one bool visibility switch per part of a widget. Each
 * switch is stored through SetProperty, so changing it raises PropertyChanged and publishes a
 * PropertyChanged interaction, while setting its current value publishes nothing.
 */
namespace AtFormula
{
    public partial class AtWidget
    {
        /// <summary>
        /// CV独自ウィジェットの内容（各部品の表示/非表示）
        /// </summary>
        public class CvStubContents_ : AtFormulaBase
        {
            /// <summary>
            /// None of the fields has an initializer, so every switch of a new instance starts
            /// false. Each switch follows the same field-plus-property shape, so adding one needs
            /// only such a pair.
            /// </summary>
            private bool _isAssemblyColorMapComboBoxShown;
            public bool IsAssemblyColorMapComboBoxShown { get => _isAssemblyColorMapComboBoxShown; set => SetProperty(ref _isAssemblyColorMapComboBoxShown, value); }

            private bool _isClearSelectionButtonShown;
            public bool IsClearSelectionButtonShown { get => _isClearSelectionButtonShown; set => SetProperty(ref _isClearSelectionButtonShown, value); }

            private bool _isElementListPopUpMenuCopyToGroupShown;
            public bool IsElementListPopUpMenuCopyToGroupShown { get => _isElementListPopUpMenuCopyToGroupShown; set => SetProperty(ref _isElementListPopUpMenuCopyToGroupShown, value); }

            private bool _isElementListPopUpMenuMoveToGroupShown;
            public bool IsElementListPopUpMenuMoveToGroupShown { get => _isElementListPopUpMenuMoveToGroupShown; set => SetProperty(ref _isElementListPopUpMenuMoveToGroupShown, value); }

            private bool _isElementListPopUpMenuRemoveFromGroupShown;
            public bool IsElementListPopUpMenuRemoveFromGroupShown { get => _isElementListPopUpMenuRemoveFromGroupShown; set => SetProperty(ref _isElementListPopUpMenuRemoveFromGroupShown, value); }

            /// <summary>
            /// This switch and the three element-list menu-item switches above are stored
            /// independently; no code here makes one depend on another.
            /// </summary>
            private bool _isElementListPopUpMenuShown;
            public bool IsElementListPopUpMenuShown { get => _isElementListPopUpMenuShown; set => SetProperty(ref _isElementListPopUpMenuShown, value); }

            private bool _isElementListShown;
            public bool IsElementListShown { get => _isElementListShown; set => SetProperty(ref _isElementListShown, value); }

            private bool _isFilterAssemblyCheckBoxShown;
            public bool IsFilterAssemblyCheckBoxShown { get => _isFilterAssemblyCheckBoxShown; set => SetProperty(ref _isFilterAssemblyCheckBoxShown, value); }

            private bool _isFilterAttributesCheckBoxShown;
            public bool IsFilterAttributesCheckBoxShown { get => _isFilterAttributesCheckBoxShown; set => SetProperty(ref _isFilterAttributesCheckBoxShown, value); }

            private bool _isFilterGeometryCheckBoxShown;
            public bool IsFilterGeometryCheckBoxShown { get => _isFilterGeometryCheckBoxShown; set => SetProperty(ref _isFilterGeometryCheckBoxShown, value); }

            private bool _isFilterPMICheckBoxShown;
            public bool IsFilterPMICheckBoxShown { get => _isFilterPMICheckBoxShown; set => SetProperty(ref _isFilterPMICheckBoxShown, value); }

            private bool _isFilterPartCheckBoxShown;
            public bool IsFilterPartCheckBoxShown { get => _isFilterPartCheckBoxShown; set => SetProperty(ref _isFilterPartCheckBoxShown, value); }

            private bool _isFitModeSelectorShown;
            public bool IsFitModeSelectorShown { get => _isFitModeSelectorShown; set => SetProperty(ref _isFitModeSelectorShown, value); }

            private bool _isGroupListPopUpMenuAddShown;
            public bool IsGroupListPopUpMenuAddShown { get => _isGroupListPopUpMenuAddShown; set => SetProperty(ref _isGroupListPopUpMenuAddShown, value); }

            private bool _isGroupListPopUpMenuEditShown;
            public bool IsGroupListPopUpMenuEditShown { get => _isGroupListPopUpMenuEditShown; set => SetProperty(ref _isGroupListPopUpMenuEditShown, value); }

            private bool _isGroupListPopUpMenuRemoveShown;
            public bool IsGroupListPopUpMenuRemoveShown { get => _isGroupListPopUpMenuRemoveShown; set => SetProperty(ref _isGroupListPopUpMenuRemoveShown, value); }

            /// <summary>
            /// As with the element list, the group-list menu switch and its item switches are
            /// independent values.
            /// </summary>
            private bool _isGroupListPopUpMenuShown;
            public bool IsGroupListPopUpMenuShown { get => _isGroupListPopUpMenuShown; set => SetProperty(ref _isGroupListPopUpMenuShown, value); }

            private bool _isGroupListShown;
            public bool IsGroupListShown { get => _isGroupListShown; set => SetProperty(ref _isGroupListShown, value); }

            private bool _isModelViewComboBoxShown;
            public bool IsModelViewComboBoxShown { get => _isModelViewComboBoxShown; set => SetProperty(ref _isModelViewComboBoxShown, value); }

            private bool _isNextButtonShown;
            public bool IsNextButtonShown { get => _isNextButtonShown; set => SetProperty(ref _isNextButtonShown, value); }

            private bool _isNumAttributesShown;
            public bool IsNumAttributesShown { get => _isNumAttributesShown; set => SetProperty(ref _isNumAttributesShown, value); }

            private bool _isNumGeometryShown;
            public bool IsNumGeometryShown { get => _isNumGeometryShown; set => SetProperty(ref _isNumGeometryShown, value); }

            private bool _isNumPMIShown;
            public bool IsNumPMIShown { get => _isNumPMIShown; set => SetProperty(ref _isNumPMIShown, value); }

            private bool _isPassFailShown;
            public bool IsPassFailShown { get => _isPassFailShown; set => SetProperty(ref _isPassFailShown, value); }

            private bool _isPassedFailedShown;
            public bool IsPassedFailedShown { get => _isPassedFailedShown; set => SetProperty(ref _isPassedFailedShown, value); }

            private bool _isPopUpMenuButtonShown;
            public bool IsPopUpMenuButtonShown { get => _isPopUpMenuButtonShown; set => SetProperty(ref _isPopUpMenuButtonShown, value); }

            private bool _isPopUpMenuHighlightWithTransparentFacesShown;
            public bool IsPopUpMenuHighlightWithTransparentFacesShown { get => _isPopUpMenuHighlightWithTransparentFacesShown; set => SetProperty(ref _isPopUpMenuHighlightWithTransparentFacesShown, value); }

            private bool _isPopUpMenuShowGvtExcludeShown;
            public bool IsPopUpMenuShowGvtExcludeShown { get => _isPopUpMenuShowGvtExcludeShown; set => SetProperty(ref _isPopUpMenuShowGvtExcludeShown, value); }

            private bool _isPopUpMenuShowPMIShown;
            public bool IsPopUpMenuShowPMIShown { get => _isPopUpMenuShowPMIShown; set => SetProperty(ref _isPopUpMenuShowPMIShown, value); }

            private bool _isPopUpMenuShowUnselectedPartsShown;
            public bool IsPopUpMenuShowUnselectedPartsShown { get => _isPopUpMenuShowUnselectedPartsShown; set => SetProperty(ref _isPopUpMenuShowUnselectedPartsShown, value); }

            private bool _isPrevButtonShown;
            public bool IsPrevButtonShown { get => _isPrevButtonShown; set => SetProperty(ref _isPrevButtonShown, value); }

            private bool _isReloadButtonShown;
            public bool IsReloadButtonShown { get => _isReloadButtonShown; set => SetProperty(ref _isReloadButtonShown, value); }

            private bool _isRenderingModeComboBoxShown;
            public bool IsRenderingModeComboBoxShown { get => _isRenderingModeComboBoxShown; set => SetProperty(ref _isRenderingModeComboBoxShown, value); }

            private bool _isSearchNameTextBoxShown;
            public bool IsSearchNameTextBoxShown { get => _isSearchNameTextBoxShown; set => SetProperty(ref _isSearchNameTextBoxShown, value); }

            private bool _isShowDiffOnlyCheckBoxShown;
            public bool IsShowDiffOnlyCheckBoxShown { get => _isShowDiffOnlyCheckBoxShown; set => SetProperty(ref _isShowDiffOnlyCheckBoxShown, value); }

            private bool _isShowPmiAtStartUpShown;
            public bool IsShowPmiAtStartUpShown { get => _isShowPmiAtStartUpShown; set => SetProperty(ref _isShowPmiAtStartUpShown, value); }

            private bool _isSingleViewModeControllerShown;
            public bool IsSingleViewModeControllerShown { get => _isSingleViewModeControllerShown; set => SetProperty(ref _isSingleViewModeControllerShown, value); }
        }
    }
}
