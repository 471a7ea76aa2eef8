/*
 * Exposes a CvExecPropertyOption through the generic widget option base and adds no members of its
 * own.
 */
using AtFormula;

namespace AtUI.Pages.ViewModels;

public class CvExecPropertyOptionViewModel : GeneralWidgetOptionViewModel<CvExecPropertyOption>, IDisabledDataSourceWidgetOptionViewModel
{
    public CvExecPropertyOptionViewModel(CvExecPropertyOption option) : base(option)
    {
    }
}
