/*
 * Exposes a CSV table widget's options for editing. It reuses the shared table-option base with
 * CSV column view models taken from VMPool, and adds one flag kept in two-way sync with the
 * option.
 */
using System.Windows.Controls;
using AtFormula;
using AtFormula.Metadata;
using FirstFloor.ModernUI.Windows.Controls;
using Microsoft.CSharp.RuntimeBinder;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using static AtFormula.AtWidget;
namespace AtUI.Pages.ViewModels
{
    public class CSVTableOptionViewModel : TableWidgetOptionViewModel<CSVTableOption, CSVTableColumn, CSVTableFilterVM>
    {
        public ReactiveProperty<bool> IsShowEmptyTableAtStartup { get; }

        public CSVTableOptionViewModel(CSVTableOption option) : base(option, c => VMPool.Get<Column, CSVTableColumn>(c))
        {
            // Disposed with CompositeDisposable, so the two-way sync stops when the view model is
            // disposed.
            IsShowEmptyTableAtStartup = option.ToReactivePropertyAsSynchronized(x => x.IsShowEmptyTableAtStartup)
                .AddTo(CompositeDisposable);
        }

    }
}
