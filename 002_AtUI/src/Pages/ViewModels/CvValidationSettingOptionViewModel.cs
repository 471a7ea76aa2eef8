/*
 * Exposes a CvValidationSettingOption through the generic widget option base and adds no members
 * of its own.
 */
using AtFormula;

namespace AtUI.Pages.ViewModels;

public class CvValidationSettingOptionViewModel : GeneralWidgetOptionViewModel<CvValidationSettingOption>, IDisabledDataSourceWidgetOptionViewModel
{
    public CvValidationSettingOptionViewModel(CvValidationSettingOption option) : base(option)
    {
    }
}
