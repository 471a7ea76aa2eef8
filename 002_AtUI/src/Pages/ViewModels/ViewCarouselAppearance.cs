/*
 * Exposes carousel appearance settings from an AtAppearance as bindable properties: orientation,
 * thumbnails per view, border, background, scroll bar size and CAD font use. Every property is a
 * two-way binding to the model field of the same meaning and is disposed with the view model.
 * Color fields are stored on the model as "rgb(r,g,b)" strings and converted to nullable Color
 * values by the shared base converters.
 */
using System.Windows.Media;
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels;

public class ViewCarouselAppearance : WidgetAppearance
{
    public ViewCarouselAppearance(AtAppearance model) : base(model)
    {
        IsVerticalCarousel = model.ToReactivePropertyAsSynchronized(x => x.VerticalCarousel)
            .AddTo(CompositeDisposable);

        NumberOfThumbnailsPerView = model.ToReactivePropertyAsSynchronized(x => x.NumberOfThumbnailsPerView)
            .AddTo(CompositeDisposable);

        BorderThickness = model.ToReactivePropertyAsSynchronized(x => x.BorderThickness)
            .AddTo(CompositeDisposable);

        // Model strings are parsed by ColorConverter and UI colors are written back by
        // ToRGBConverter; a null on either side becomes null on the other.
        BorderColor = model.ToReactivePropertyAsSynchronized(x => x.BorderColor, ColorConverter, ToRGBConverter)
            .AddTo(CompositeDisposable);

        BackgroundColor = model.ToReactivePropertyAsSynchronized(x => x.BackgroundColor, ColorConverter, ToRGBConverter)
            .AddTo(CompositeDisposable);

        ScrollBarSize = model.ToReactivePropertyAsSynchronized(x => x.ScrollBarSize)
            .AddTo(CompositeDisposable);

        UseCadFont = model.ToReactivePropertyAsSynchronized(x => x.UseCadFont)
            .AddTo(CompositeDisposable);
    }

    public ReactiveProperty<bool> IsVerticalCarousel { get; }
    public ReactiveProperty<int> NumberOfThumbnailsPerView { get; }
    public ReactiveProperty<double> BorderThickness { get; }
    public ReactiveProperty<Color?> BorderColor { get; }
    public ReactiveProperty<Color?> BackgroundColor { get; }
    public ReactiveProperty<double> ScrollBarSize { get; }
    public ReactiveProperty<bool> UseCadFont { get; }
}
