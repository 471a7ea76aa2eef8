/*
 * Option editor for a static-image widget that adds nothing to the general widget option base
 * class.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    public class StaticImageOptionViewModel : GeneralWidgetOptionViewModel<StaticImageOption>
    {
        public StaticImageOptionViewModel(StaticImageOption option) : base(option)
        {

        }
    }
}
