/*
 * Caches one view model per model object so that repeated lookups return the same instance.
 * Register stores a converter for a model and view model type pair. Get finds that pair's pool,
 * which builds a view model on the first request and reuses it afterwards. Each pool listens for
 * Deleted interactions on its model type, then disposes and drops the matching entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using AtFormula;
using AtFormula.Interactions;

namespace AtUI.Pages.ViewModels
{
    public static partial class VMPool
    {
        private static List<IViewModelPool> _pools = new List<IViewModelPool>();

        public static void Register<TModel, TViewModel>(System.Func<TModel, TViewModel> converter)
        {
            // A second registration of the same type pair is ignored, so the first converter is
            // kept.
            if (!_pools.Any(x => x is Pool<TModel, TViewModel>))
            {
                _pools.Add(new Pool<TModel, TViewModel>(converter));
            }
        }

        public static TViewModel Get<TModel, TViewModel>(TModel model)
        {
            if (model == null)
            {
                return default;
            }

            if (_pools.FirstOrDefault(x => x is Pool<TModel, TViewModel>) is Pool<TModel, TViewModel> pool)
            {
                return pool.Get(model);
            }

            // An unregistered type pair yields default rather than throwing.
            return default;
        }

        private class Pool<TModel, TViewModel> : IViewModelPool
        {
            /// <summary>
            /// Being static, the cache is shared per closed generic type pair rather than per pool
            /// instance.
            /// </summary>
            private static Dictionary<object, TViewModel> _pool = new Dictionary<object, TViewModel>();
            private System.Func<TModel, TViewModel> _converter;

            public Pool(System.Func<TModel, TViewModel> converter)
            {
                _converter = converter;

                AtFormula.AtFormula.Interaction.OfType<Deleted>()
                    .Where(x => x.Item is TModel)
                    .Subscribe(x =>
                    {
                        if (_pool.ContainsKey(x.Item))
                        {
                            (_pool[x.Item] as System.IDisposable)?.Dispose();
                            _pool.Remove(x.Item);
                        }
                    });
            }

            public TViewModel Get(TModel model)
            {
                if (!_pool.ContainsKey(model))
                {
                    TViewModel vm = _converter(model);
                    // A null result is not cached, so the converter runs again on the next Get for
                    // that model.
                    if (vm == null)
                    {
                        return default;
                    }

                    _pool[model] = vm;
                }

                return _pool[model];
            }
        }
    }
}
