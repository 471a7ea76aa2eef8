/*
 * Contract for appearance view models: an Id and a reactive error flag.
 */
using Reactive.Bindings;

namespace AtUI.Pages.ViewModels
{
    public interface IAppearanceViewModel
    {
        string Id { get; }
        ReactiveProperty<bool> HasErrors { get; }
    }
}
