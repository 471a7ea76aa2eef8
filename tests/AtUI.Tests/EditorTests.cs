/*
 * Checks that the widget page's Add command adds exactly one widget to the layout and selects that
 * same widget.
 */
using AtUI.Pages.ViewModels;
using Xunit;

namespace AtUI.Tests
{
    public class EditorTests : FormulaTestBase
    {
        [Fact]
        public void MainWindowViewModel_WidgetPageAddsWidgetToLayout()
        {
            using (var main = new AtMainWindowViewModel())
            {
                main.WidgetPage.Value.Add.Execute();

                Assert.Single(Formula.Layout.Widgets);
                Assert.Same(Formula.Layout.Widgets[0], main.WidgetPage.Value.SelectedWidget.Value.Model);
            }
        }
    }
}
