/*
 * Contract for widget display view models, exposing only a reactive error flag.
 */
using Reactive.Bindings;

namespace AtUI.Pages.ViewModels
{
    public interface IWidgetDisplayViewModel
    {
        ReactiveProperty<bool> HasErrors { get; }
    }
}
