/*
 * Base for widget appearance view models that hold an AtAppearance, expose its Id, and convert
 * between "rgb(r,g,b)" strings and Color values.
 */
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels;

public abstract class WidgetAppearance : AtUIViewModel, IAppearanceViewModel
{
    protected AtAppearance _model;
    
    public WidgetAppearance(AtAppearance model)
    {
        _model = model;
    }

    public string Id => _model.Id;

    protected static Color? ColorConverter(string color)
    {
        if (color is null)
        {
            return default;
        }

        // For example " rgb( 10 , 20 ,30 ) " parses to R=10, G=20, B=30. A string that does not
        // match leaves the groups empty and byte.Parse throws, and a component above 255 overflows
        // a byte.
        var match = Regex.Match(color, @"^ *rgb*\( *(\d+) *, *(\d+) *, *(\d+) *\) *$");
        var groups = match.Groups;
        var red = byte.Parse(groups[1].Value);
        var green = byte.Parse(groups[2].Value);
        var blue = byte.Parse(groups[3].Value);
        return Color.FromRgb(red, green, blue);
    }

    protected static string? ToRGBConverter(Color? color)
    {
        // Writes components with no spaces, so Color 64,64,64 becomes "rgb(64,64,64)".
        return color.HasValue 
            ? $"rgb({color.Value.R},{color.Value.G},{color.Value.B})"
            : default;
    }
}
