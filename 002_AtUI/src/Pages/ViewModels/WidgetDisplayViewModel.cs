/*
 * Shows one widget's display list and mirrors its layer's show-at-startup and locked flags. The
 * list and its selection come from a WidgetDisplayList obtained through VMPool. The flags flow
 * from the layer into private backing properties, both on each selection change and through
 * PropertyChanged interaction messages. They reach IsShowAtStartup and IsLockShowHide via this
 * object's change notifications. User edits to those two properties are written back to
 * _model.Layer.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using AtFormula;
using AtFormula.Interactions;
using AtFormula.FormulaModel.Data;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    public class WidgetDisplayViewModel : BaseWidgetDisplayViewModel
    {
        protected WidgetDisplayList _list;

        public WidgetDisplayViewModel(AtWidget model) : base(model)
        {
            // With a null model, every public property is left null.
            if (_model == null) return;
            _list                  = CreateWidgetDisplayList(_model);
            FilteredLayerItems     = _list.FilteredLayerItems;
            SelectedLayerItem      = _list.SelectedLayerItem;
            IsShowAtStartup        = this.ToReactivePropertyAsSynchronized(x => x._isShownAtStartup).AddTo(CompositeDisposable);
            IsLockShowHide         = this.ToReactivePropertyAsSynchronized(x => x._isLockShowHide).AddTo(CompositeDisposable);
            // ReactiveProperty raises its current value on subscribe, so this runs at once. It
            // loads the layer's real flags before the write-back subscriptions below are attached.
            // Because of this order, their first immediate write only sends the layer's own values
            // back.
            SelectedLayerItem.Subscribe(_ =>
            {
                _isShownAtStartup = _model.Layer.ShowAtStartup;
                _isLockShowHide   = _model.Layer.Locked;
            }).AddTo(CompositeDisposable);

            // _model.Layer is read for each message, so the filter follows whichever layer the
            // widget is on at that moment.
            Interaction<PropertyChanged>()
                .Where(x => (x.Item as AtLayer) == _model.Layer && x.PropertyName == nameof(AtLayer.ShowAtStartup))
                .Subscribe(x => _isShownAtStartup = (x.Item as AtLayer).ShowAtStartup).AddTo(CompositeDisposable);
            Interaction<PropertyChanged>()
                .Where(x => (x.Item as AtLayer) == _model.Layer && x.PropertyName == nameof(AtLayer.Locked))
                .Subscribe(x => _isLockShowHide = (x.Item as AtLayer).Locked).AddTo(CompositeDisposable);
            IsShowAtStartup.Subscribe(x => _model.Layer.ShowAtStartup = x).AddTo(CompositeDisposable);
            IsLockShowHide.Subscribe(x => _model.Layer.Locked = x).AddTo(CompositeDisposable);
        }


        private WidgetDisplayList CreateWidgetDisplayList(AtWidget widget)
        {
	        return VMPool.Get<AtWidget, WidgetDisplayList>(widget);
        }


        /// <summary>
        /// Defaults apply only until the first sync from the layer in the constructor.
        /// </summary>
        private                   bool            _isShownAtStartupImp = AtLayer.SHOW_AT_STARTUP_DEFAULT;
        private bool _isShownAtStartup
        {
	        get => _isShownAtStartupImp;
	        set => Set(ref _isShownAtStartupImp, value);
        }
        public ReactiveProperty<bool> IsShowAtStartup { get; }

        private                   bool            _isLockShowHideImp = AtLayer.LOCKED_DEFAULT;
        private bool _isLockShowHide
        {
	        get => _isLockShowHideImp;
	        set => Set(ref _isLockShowHideImp, value);
        }
        public ReactiveProperty<bool> IsLockShowHide { get; }

        public ReadOnlyReactiveCollection<DisplayListItem> FilteredLayerItems { get; }
        public ReactiveProperty<DisplayListItem>           SelectedLayerItem  { get; }
    }
}
