/*
 * Binds the 3D view background of an AtAppearance, stored as an "rgb(r,g,b)" string plus an alpha,
 * to a nullable Color and a three-way background mode. Observers on the model's color and alpha
 * keep SelectedModelBackgroundType in step, and the mode setter writes alpha and color back to the
 * model. The last color chosen while the background was not transparent is kept in a backup field,
 * so switching back to a specified color restores it. Toolbar and clipping-plane flags are plain
 * two-way bindings.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Media;
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels;

public class Model3DAppearance : WidgetAppearance
{
    private ModelBackgroundType _selectedModelBackgroundType;
    public static readonly Color DefaultBackgroundColor = Color.FromRgb(64, 64, 64);
    public static readonly Color TransparentBackgroundColor = Color.FromRgb(255, 255, 255);
    /// <summary>
    /// Color restored when SpecifyColor is chosen; starts as the default grey and is overwritten
    /// only while alpha is not 0.
    /// </summary>
    private Color? _modelBackgroundColorBackup = DefaultBackgroundColor;
    
    public Model3DAppearance(AtAppearance model) : base(model)
    {
        if (model is not null && (model.BackgroundColorOf3D is not null))
        {
            // A null alpha also passes this test, so only a transparent background (alpha 0) skips
            // seeding the backup.
            if (model.BackgroundAlphaOf3D != 0)
            {
                _modelBackgroundColorBackup = ColorConverter(model.BackgroundColorOf3D);
            }
        }
        
        // Mirrors the model's color string as a Color?, so a null string becomes a null color.
        ModelBackgroundColor = model.ObserveProperty(x => x.BackgroundColorOf3D!)
            .Select(x => ColorConverter(x))
            .ToReactiveProperty()
            .AddTo(CompositeDisposable);

        // Null colors are filtered out, so clearing the picker never writes null to the model; a
        // value is saved as the backup unless the background is transparent, then written back as
        // an "rgb(r,g,b)" string.
        ModelBackgroundColor.Where(x => x.HasValue)
            .Subscribe(x =>
            {
                if (model.BackgroundAlphaOf3D != 0)
                {
                    _modelBackgroundColorBackup = x;
                }

                model.BackgroundColorOf3D = ToRGBConverter(x);
            })
            .AddTo(CompositeDisposable);
        
        // A null model color always means the default background mode.
        model.ObserveProperty(x => x.BackgroundColorOf3D)
            .Where(x => x is null)
            .Subscribe(_ => SelectedModelBackgroundType = ModelBackgroundType.DefaultColor)
            .AddTo(CompositeDisposable);
        
        // Alpha 0 selects Transparent and any other value selects SpecifyColor; a null alpha
        // leaves the mode unchanged.
        model.ObserveProperty(x => x.BackgroundAlphaOf3D)
            .Where(x => x.HasValue)
            .Subscribe(x =>
            {
                SelectedModelBackgroundType = x == 0 ? 
                    ModelBackgroundType.Transparent : 
                    ModelBackgroundType.SpecifyColor;
            })
            .AddTo(CompositeDisposable);

        Display3dToolbar = model.ToReactivePropertyAsSynchronized(x => x.Display3dToolbar)
            .AddTo(CompositeDisposable);
        
        DisplayClippingPlane = model.ToReactivePropertyAsSynchronized(x => x.DisplayClippingPlane)
            .AddTo(CompositeDisposable);
    }

    public ReactiveProperty<Color?> ModelBackgroundColor { get; }
    public ReactiveProperty<bool> Display3dToolbar { get; }
    public ReactiveProperty<bool> DisplayClippingPlane { get; }

    public ModelBackgroundType SelectedModelBackgroundType
    {
        get => _selectedModelBackgroundType;
        set
        {
            // Re-selecting the current mode returns early, so the model is not written again.
            if (value == _selectedModelBackgroundType)
            {
                return;
            }
            switch (value)
            {
                case ModelBackgroundType.DefaultColor:
                    // Clearing both fields lets the null-color observer report DefaultColor.
                    _model.BackgroundAlphaOf3D = null;
                    _model.BackgroundColorOf3D = null;
                    break;
                case ModelBackgroundType.Transparent:
                    // Alpha 0 marks transparency; the color is set to white, then the picker is
                    // cleared, and the HasValue filter keeps that null from reaching the model.
                    _model.BackgroundAlphaOf3D = 0;
                    _model.BackgroundColorOf3D = ToRGBConverter(TransparentBackgroundColor);
                    ModelBackgroundColor.Value = null;
                    break;
                case ModelBackgroundType.SpecifyColor:
                    // Restores the backup, for example rgb(64,64,64) if no color has been chosen
                    // yet.
                    _model.BackgroundAlphaOf3D = 1;
                    _model.BackgroundColorOf3D = ToRGBConverter(_modelBackgroundColorBackup);
                    break;
                default:
                    break;
            }
            
            // The backing field is stored only after the model writes above.
            Set(ref _selectedModelBackgroundType, value);
        }
    }
}
