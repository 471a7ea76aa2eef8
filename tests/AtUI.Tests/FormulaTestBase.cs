/*
 * Gives every test class one shared formula that starts empty: the static constructor makes
 * reactive properties update at once, and each test's constructor disposes handlers, then deletes
 * widgets, layers and data sources. Parallel runs are turned off because all tests share that
 * single instance.
 */
using System.Linq;
using System.Reactive.Concurrency;
using Reactive.Bindings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AtUI.Tests
{
    // フォーミュラは1つ（AtFormula.Instance）なので、各テストは空のフォーミュラから始める。
    public abstract class FormulaTestBase
    {
        static FormulaTestBase()
        {
            // UIスレッドと同じく、変更をすぐに反映させる
            ReactivePropertyScheduler.SetDefault(ImmediateScheduler.Instance);
        }

        protected static AtFormula.AtFormula Formula => AtFormula.AtFormula.Instance;

        protected FormulaTestBase()
        {
            // Each loop walks a ToList snapshot, so its removals do not run against the collection
            // being enumerated.
            foreach (var handler in Formula.Relation.Handlers.ToList()) handler.Dispose();
            foreach (var widget in Formula.Layout.Widgets.ToList()) Formula.Layout.DeleteWidget(widget);
            foreach (var layer in Formula.Layout.Layers.ToList()) layer.Delete(true);
            foreach (var dataSource in Formula.Metadata.DataSources.ToList()) Formula.Metadata.DeleteDataSource(dataSource);
        }
    }
}
