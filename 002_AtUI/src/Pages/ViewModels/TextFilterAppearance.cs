/*
 * Exposes an appearance model's border, background, font size and CAD-font flag as reactive
 * properties for a text filter's view. Each property stays synchronized two-way with the model,
 * and colors are converted in each direction by the base class's converters.
 */
using System.Reactive.Linq;
using System.Windows.Media;
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    public class TextFilterAppearance : WidgetAppearance
    {
        public TextFilterAppearance(AtAppearance model) : base(model)
        {
            BorderThickness = model.ToReactivePropertyAsSynchronized(x => x.BorderThickness).AddTo(CompositeDisposable);
            BorderColor = model
                .ToReactivePropertyAsSynchronized(x => x.BorderColor, ColorConverter, ToRGBConverter).AddTo(CompositeDisposable);
            BackgroundColor = model
                .ToReactivePropertyAsSynchronized(x => x.BackgroundColor, ColorConverter, ToRGBConverter).AddTo(CompositeDisposable);

            FontSize = model.ToReactivePropertyAsSynchronized(x => x.FontSize).AddTo(CompositeDisposable);
            // Unlike the button appearance, no text color is exposed, and each link is added to
            // CompositeDisposable for release with it.
            UseCadFont = model.ToReactivePropertyAsSynchronized(x => x.UseCadFont).AddTo(CompositeDisposable);
        }

        public ReactiveProperty<double> BorderThickness { get; }
        public ReactiveProperty<Color?> BorderColor { get; }
        public ReactiveProperty<Color?> BackgroundColor { get; }

        public ReactiveProperty<double> FontSize { get; }
        public ReactiveProperty<bool> UseCadFont { get; }
    }
}
