/*
 * Holds the formula's widgets, layers and appearances in observable collections. Widgets can be
 * added, deleted and moved one place at a time, and widget, layer and layer group names can be
 * checked for uniqueness. AddWidget derives a new data model id from the numeric ids already in
 * the metadata. Each AtAppearance adds itself to its layout's Appearances when constructed and
 * removes itself when disposed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AtFormula
{
    /// <summary>
    /// フォーミュラのレイアウト（ウィジェット、レイヤー、外観）です。
    /// </summary>
    public class AtLayout
    {
        public ObservableCollection<AtWidget> Widgets { get; } = new ObservableCollection<AtWidget>();

        public ObservableCollection<AtLayer> Layers { get; } = new ObservableCollection<AtLayer>();

        public ObservableCollection<AtAppearance> Appearances { get; } = new ObservableCollection<AtAppearance>();

        /// <summary>
        /// ウィジェットを追加する。データモデルと自動生成レイヤーも作成される。
        /// </summary>
        public AtWidget AddWidget()
        {
            // Next id is the largest numeric data model id plus one, with non-numeric ids counted
            // as 0. Ids "1", "3" and "x" give "4", and no data models at all gives "1".
            var dataModelId = (AtFormula.Instance.Metadata.DataModels.Select(x => int.TryParse(x.Id, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();
            // The instance is not kept here; the widget refers to it only through dataModelId.
            new AtDataModel.DataModel(dataModelId);
            // The widget id is a GUID in "N" format, which is 32 hex digits without hyphens.
            var widget = new AtWidget(Guid.NewGuid().ToString("N"), dataModelId);
            widget.Layer = null;
            // Chart is the enum's first value, documented there as the unset value.
            widget.DisplayType = WidgetType.Chart;
            Widgets.Add(widget);
            return widget;
        }

        public void DeleteWidget(AtWidget widget)
        {
            // Null is ignored. This method itself only disposes the widget and does not touch
            // Widgets.
            widget?.Dispose();
        }

        /// <summary>
        /// ウィジェットを1つ上または下に移動し、移動先の位置を返す。
        /// </summary>
        public int MoveWidget(AtWidget widget, bool up)
        {
            var from = Widgets.IndexOf(widget);
            // The target index is clamped to the list. With three widgets, moving index 0 up gives
            // to = 0, so nothing moves and 0 is returned.
            var to = from + (up ? -1 : 1);
            if (to < 0) to = 0;
            if (to > Widgets.Count - 1) to = Widgets.Count - 1;
            if (from != to)
            {
                Widgets.Move(from, to);
            }
            return to;
        }

        public bool IsUniquePlaceholderName(string name)
        {
            // A name matching at most one widget counts as unique, so a widget's own name does not
            // count against it. Two widgets named "Bom" give false.
            return Widgets.Count(x => x.PlaceholderName == name) <= 1;
        }

        /// <summary>
        /// レイヤー名（レイヤーグループを含む）が一意か否か
        /// </summary>
        public bool IsLayerNameUnique(string name)
        {
            // Layers and layer groups share the Layers collection, so a group and a layer with the
            // same name count as a clash.
            return Layers.Count(x => x.Name == name) <= 1;
        }

        public bool IsLayerGroupNameUnique(string name)
        {
            // Only layer groups are counted, so a plain layer with the same name does not count.
            return Layers.Count(x => AtLayer.IsLayerGroup(x) && x.Name == name) <= 1;
        }
    }

    /// <summary>
    /// ウィジェットの外観です。
    /// </summary>
    public class AtAppearance : AtFormulaBase
    {
        private string _backgroundColor;
        private string _borderColor;
        private double _borderThickness;
        private double _fontSize;
        private string _textColor;
        private string _highlightColor;
        private bool _useCadFont;
        private string _backgroundColorOf3D;
        private double? _backgroundAlphaOf3D;
        private bool _display3dToolbar;
        private bool _displayClippingPlane;
        private bool _verticalCarousel;
        private int _numberOfThumbnailsPerView;
        private int _numberOfRows;
        private int _numberOfColumns;
        private double _scrollBarSize;

        /// <summary>
        /// A new appearance gets a GUID id and registers in the layout at once; OnDispose undoes
        /// the registration.
        /// </summary>
        public AtAppearance(AtLayout layout)
        {
            Id = Guid.NewGuid().ToString("N");
            Layout = layout;
            layout.Appearances.Add(this);
        }

        /// <summary>
        /// Id has a public setter, so Flat saves it with the other settings and Apply restores it.
        /// Layout has no setter and is skipped.
        /// </summary>
        public string Id { get; set; }

        public AtLayout Layout { get; }

        // 色は"rgb(r,g,b)"の形式
        public string BackgroundColor { get => _backgroundColor; set => SetProperty(ref _backgroundColor, value); }

        public string BorderColor { get => _borderColor; set => SetProperty(ref _borderColor, value); }

        public double BorderThickness { get => _borderThickness; set => SetProperty(ref _borderThickness, value); }

        public double FontSize { get => _fontSize; set => SetProperty(ref _fontSize, value); }

        public string TextColor { get => _textColor; set => SetProperty(ref _textColor, value); }

        public string HighlightColor { get => _highlightColor; set => SetProperty(ref _highlightColor, value); }

        public bool UseCadFont { get => _useCadFont; set => SetProperty(ref _useCadFont, value); }

        public string BackgroundColorOf3D { get => _backgroundColorOf3D; set => SetProperty(ref _backgroundColorOf3D, value); }

        /// <summary>
        /// Nullable, so an unset value is saved as JSON null.
        /// </summary>
        public double? BackgroundAlphaOf3D { get => _backgroundAlphaOf3D; set => SetProperty(ref _backgroundAlphaOf3D, value); }

        public bool Display3dToolbar { get => _display3dToolbar; set => SetProperty(ref _display3dToolbar, value); }

        public bool DisplayClippingPlane { get => _displayClippingPlane; set => SetProperty(ref _displayClippingPlane, value); }

        public bool VerticalCarousel { get => _verticalCarousel; set => SetProperty(ref _verticalCarousel, value); }

        public int NumberOfThumbnailsPerView { get => _numberOfThumbnailsPerView; set => SetProperty(ref _numberOfThumbnailsPerView, value); }

        public int NumberOfRows { get => _numberOfRows; set => SetProperty(ref _numberOfRows, value); }

        public int NumberOfColumns { get => _numberOfColumns; set => SetProperty(ref _numberOfColumns, value); }

        public double ScrollBarSize { get => _scrollBarSize; set => SetProperty(ref _scrollBarSize, value); }

        protected override void OnDispose()
        {
            Layout.Appearances.Remove(this);
        }
    }
}
