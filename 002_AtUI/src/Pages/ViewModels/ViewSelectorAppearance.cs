/*
 * Exposes view selector appearance settings from an AtAppearance as bindable properties: grid rows
 * and columns, border, background, highlight color, scroll bar size and CAD font use. Every
 * property is a two-way binding to its model field and is released when the view model is
 * disposed. The three color fields are stored on the model as "rgb(r,g,b)" strings and converted
 * through the base class converters.
 */
using System.Windows.Media;
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels;

public class ViewSelectorAppearance : WidgetAppearance
{
    public ViewSelectorAppearance(AtAppearance model) : base(model)
    {
        NumberOfRows = model.ToReactivePropertyAsSynchronized(x => x.NumberOfRows)
            .AddTo(CompositeDisposable);

        NumberOfColumns = model.ToReactivePropertyAsSynchronized(x => x.NumberOfColumns)
            .AddTo(CompositeDisposable);

        BorderThickness = model.ToReactivePropertyAsSynchronized(x => x.BorderThickness)
            .AddTo(CompositeDisposable);

        // Color bindings pass through ColorConverter for model to UI and ToRGBConverter for UI to
        // model, so null maps to null both ways.
        BorderColor = model.ToReactivePropertyAsSynchronized(x => x.BorderColor, ColorConverter, ToRGBConverter)
            .AddTo(CompositeDisposable);

        BackgroundColor = model.ToReactivePropertyAsSynchronized(x => x.BackgroundColor, ColorConverter, ToRGBConverter)
            .AddTo(CompositeDisposable);

        HighlightColor = model.ToReactivePropertyAsSynchronized(x => x.HighlightColor, ColorConverter, ToRGBConverter)
            .AddTo(CompositeDisposable);

        ScrollBarSize = model.ToReactivePropertyAsSynchronized(x => x.ScrollBarSize)
            .AddTo(CompositeDisposable);

        UseCadFont = model.ToReactivePropertyAsSynchronized(x => x.UseCadFont)
            .AddTo(CompositeDisposable);
    }

    public ReactiveProperty<int> NumberOfRows { get; }
    public ReactiveProperty<int> NumberOfColumns { get; }
    public ReactiveProperty<double> BorderThickness { get; }
    public ReactiveProperty<Color?> BorderColor { get; }
    public ReactiveProperty<Color?> BackgroundColor { get; }
    public ReactiveProperty<Color?> HighlightColor { get; }
    public ReactiveProperty<double> ScrollBarSize { get; }
    public ReactiveProperty<bool> UseCadFont { get; }
}
