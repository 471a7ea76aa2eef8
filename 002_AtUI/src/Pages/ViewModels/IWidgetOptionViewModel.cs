/*
 * Declares the background choices for a model and the contract for widget option view models: the
 * wrapped option, a reactive error flag, and disposal.
 */
using System;
using AtFormula;
using Reactive.Bindings;

namespace AtUI.Pages.ViewModels
{
    public enum ModelBackgroundType
    {
        DefaultColor,
        Transparent,
        SpecifyColor,
    }

    public interface IWidgetOptionViewModel : IDisposable
    {
        IWidgetOption Model { get; }
        ReactiveProperty<bool> HasErrors { get; }
    }
}
