/*
 * A plain column view model for carousel views without system/user switching. It only directs
 * GetColumnVM to VMPool with ViewCarouselColumn as the view model type.
 */
using AtFormula.AtDataModel;
using static AtFormula.AtWidget;
using Reactive.Bindings;

using AtUI.Pages.ViewModels;




using AtFormula;

using System.ComponentModel.DataAnnotations;
namespace AtUI.Pages.ViewModels
{
    public class ViewCarouselColumn : ColumnViewModel
    {

        public ViewCarouselColumn(Column column) : base(column) { }

        protected override ColumnViewModel GetColumnVM(Column column)
        {
            return (VMPool.Get<Column, ViewCarouselColumn>(column));
        }
    }
}
