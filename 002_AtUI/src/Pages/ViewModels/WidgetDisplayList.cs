/*
 * Keeps a widget's list of layer choices in step with the layout's layers, and ties the chosen
 * item to the widget's Layer property in both directions. Update reconciles _items whenever the
 * layer collection changes or a layer's Name changes. FilteredLayerItems mirrors _items, and
 * SelectedLayerItem follows widget.Layer through ItemOf. A choice made by the user is written back
 * to the widget. Dispose ends every subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtFormula.FormulaModel.Data
{
    /// <summary>
    /// ウィジェットを置くレイヤーの選択肢
    /// </summary>
    public class DisplayListItem
    {
        /// <summary>
        /// レイヤーなし（自動生成レイヤー）
        /// </summary>
        public static readonly DisplayListItem NoLayer = new DisplayListItem(null);

        /// <summary>
        /// The layer may be null, as for NoLayer.
        /// </summary>
        public DisplayListItem(AtLayer layer)
        {
            Layer = layer;
        }

        public AtLayer Layer { get; }

        /// <summary>
        /// A null layer shows as "No Layer".
        /// </summary>
        public string DisplayName => Layer?.Name ?? "No Layer";

        public override string ToString() => DisplayName;
    }

    /// <summary>
    /// ウィジェットのレイヤーの選択肢の一覧と選択
    /// </summary>
    public class WidgetDisplayList : IDisposable
    {
        /// <summary>
        /// NoLayer is the first entry, and Update never removes it.
        /// </summary>
        private readonly ObservableCollection<DisplayListItem> _items = new ObservableCollection<DisplayListItem> { DisplayListItem.NoLayer };
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private readonly ObservableCollection<AtLayer> _layers = AtFormula.Instance.Layout.Layers;

        public WidgetDisplayList(AtWidget widget)
        {
            // Update fills _items before FilteredLayerItems is built, so the mirror starts with
            // the current layers.
            Update();
            // Renaming a layer reruns Update as well as adding or removing one.
            _layers.CollectionChangedAsObservable().Select(_ => Unit.Default)
                .Merge(_layers.ObserveElementPropertyChanged().Where(x => x.EventArgs.PropertyName == nameof(AtLayer.Name)).Select(_ => Unit.Default))
                .Subscribe(_ => Update())
                .AddTo(_disposables);
            FilteredLayerItems = _items.ToReadOnlyReactiveCollection().AddTo(_disposables);
            SelectedLayerItem = widget.ObserveProperty(x => x.Layer).Select(ItemOf).ToReactiveProperty().AddTo(_disposables);
            // The filter drops null and the item that already matches widget.Layer, so the echo
            // from the line above never writes back. Picking NoLayer while the widget is on a user
            // layer sets widget.Layer to null.
            SelectedLayerItem
                .Where(x => x != null && x != ItemOf(widget.Layer))
                .Subscribe(x => widget.Layer = x.Layer)
                .AddTo(_disposables);
        }

        public ReadOnlyReactiveCollection<DisplayListItem> FilteredLayerItems { get; }

        public ReactiveProperty<DisplayListItem> SelectedLayerItem { get; }

        private DisplayListItem ItemOf(AtLayer layer)
        {
            return layer != null && AtLayer.IsNonAutogenLayer(layer) ? _items.FirstOrDefault(x => x.Layer == layer) : DisplayListItem.NoLayer;
        }

        private void Update()
        {
            foreach (var item in _items.Where(x => x != DisplayListItem.NoLayer && !(_layers.Contains(x.Layer) && AtLayer.IsNonAutogenLayer(x.Layer))).ToList())
            {
                _items.Remove(item);
            }
            // New layers are appended, so the order is the order they arrived in, not the order of
            // _layers. The All check keeps each layer to one item.
            foreach (var layer in _layers.Where(x => AtLayer.IsNonAutogenLayer(x) && _items.All(y => y.Layer != x)).ToList())
            {
                _items.Add(new DisplayListItem(layer));
            }
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }
    }
}
