/*
 * Exposes a CvCadInfoOption through the generic widget option base and adds no members.
 */
using AtFormula;

namespace AtUI.Pages.ViewModels;

public class CvCadInfoOptionViewModel : GeneralWidgetOptionViewModel<CvCadInfoOption>, IDisabledDataSourceWidgetOptionViewModel
{
    public CvCadInfoOptionViewModel(CvCadInfoOption option) : base(option)
    {
    }
}
