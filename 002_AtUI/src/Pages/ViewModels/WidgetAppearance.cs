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

        var match = Regex.Match(color, @"^ *rgb*\( *(\d+) *, *(\d+) *, *(\d+) *\) *$");
        var g = match.Groups;
        var r = byte.Parse(g[1].Value);
        var green = byte.Parse(g[2].Value);
        var b = byte.Parse(g[3].Value);
        return Color.FromRgb(r, green, b);
    }

    protected static string? FromRGBConverter(Color? color)
    {
        return color.HasValue 
            ? $"rgb({color?.R},{color?.G},{color?.B})"
            : default;
    }
}
