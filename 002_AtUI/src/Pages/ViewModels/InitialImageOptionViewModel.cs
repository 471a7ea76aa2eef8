/*
 * Option editor for an initial-image widget that adds nothing to the general widget option base.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    public class InitialImageOptionViewModel : GeneralWidgetOptionViewModel<InitialImageOption>
    {
        public InitialImageOptionViewModel(InitialImageOption option) : base(option)
        {

        }
    }
}
