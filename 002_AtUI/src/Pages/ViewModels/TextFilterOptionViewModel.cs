/*
 * Option editor for a text filter widget that adds nothing to the widget option base class.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    public class TextFilterOptionViewModel : WidgetOptionViewModel<TextFilterOption>
    {
        public TextFilterOptionViewModel(TextFilterOption option) : base(option)
        {

        }
    }
}
