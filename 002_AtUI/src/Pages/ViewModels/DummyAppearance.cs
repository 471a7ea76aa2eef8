/*
 * Appearance with a null Id and a HasErrors flag that starts false.
 */
using Reactive.Bindings;

namespace AtUI.Pages.ViewModels;

public class DummyAppearance : IAppearanceViewModel
{
    public string Id => null;

    public ReactiveProperty<bool> HasErrors { get; } = new();
}
