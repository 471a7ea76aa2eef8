/*
 * Tests the trigger-action page view model against a formula whose layout the tests fill with
 * widgets. Each test adds widgets, opens a page in a using block, creates a trigger action through
 * the page's Add command, and then sets the trigger, target and inputs on its view model. The
 * assertions check the candidate lists, the handler model that results, and validation errors that
 * stay until a required value is set. Later steps change the target, change a target's widget type
 * or delete a widget, and check that the handler drops it.
 */
using System.Linq;
using AtFormula;
using AtUI.Pages.ViewModels;
using Xunit;

namespace AtUI.Tests
{
    public class TriggerActionTests : FormulaTestBase
    {
        /// <summary>
        /// The widget is added to the layout before its name and type are set.
        /// </summary>
        private static AtWidget NewWidget(WidgetType type, string name)
        {
            var widget = Formula.Layout.AddWidget();
            widget.PlaceholderName = name;
            widget.DisplayType = type;
            widget.Appearance = null; // 外観のビューモデル（WPFの色）はMonoでは作れない
            return widget;
        }

        /// <summary>
        /// The returned view model is whatever Add left selected, so this depends on Add selecting
        /// the item it creates.
        /// </summary>
        private static AtTriggerActionViewModel NewTriggerAction(AtTriggerActionPageViewModel page)
        {
            page.Add.Execute();
            return page.SelectedTriggerAction.Value;
        }

        [Fact]
        public void TableToModel3d_CandidatesHandlerPropertyKeyAndReverse()
        {
            var bom = NewWidget(WidgetType.BoMTableWidget, "Bom");
            var model3d = NewWidget(WidgetType.Model3d, "View");
            NewWidget(WidgetType.PlainText, "Text");
            using (var page = new AtTriggerActionPageViewModel())
            {
                var vm = NewTriggerAction(page);
                // Only the table and 3D model widgets are offered as triggers, in the order they
                // were added. The plain text widget is left out.
                Assert.Equal(new[] { bom, model3d }, vm.TriggerWidgetCandidates.Select(x => x.Model));

                vm.TriggerWidget.Value = VMPool.Get(bom);
                // For a BoM table trigger the one candidate target is the 3D model widget. The
                // trigger itself and the text widget are excluded.
                Assert.Equal(new object[] { VMPool.Get(model3d) }, vm.TargetWidgetCandidates);
                vm.TargetWidget.Value = VMPool.Get(model3d);

                var handler = vm.Model;
                // Choosing the pair fills exactly one trigger, with event "rowSelected", and
                // exactly one listener, with method "selectComponent".
                Assert.Equal((bom.Id, "rowSelected"), (handler.Triggers.Single().WidgetId, handler.Triggers.Single().Event));
                Assert.Equal((model3d.Id, "selectComponent"), (handler.Listeners.Single().WidgetId, handler.Listeners.Single().Method));
                Assert.True(vm.UserPropertyKey.HasErrors); // 表からは値を渡す属性が要る
                vm.UserPropertyKey.Value = "PartNumber";
                // The property key is stored after conversion by ToUserObjectKey, not as it was
                // typed.
                Assert.Equal(AtWidget.ToUserObjectKey("PartNumber"), handler.Inputs.Single().ObjectKey);
                // Once the key is set, no other error is left on the view model.
                Assert.False(vm.HasErrors.Value);

                Assert.True(vm.CanSetReverseTriggerAction.Value);
                vm.AddReverseTriggerActionCommand.Execute(null);
                var reverse = Formula.Relation.TriggerActions.Last();
                // The reverse action swaps trigger and target and is appended at the end of the
                // relation's trigger actions.
                Assert.Equal((model3d, (object)bom), (reverse.TriggerWidget, reverse.TargetWidget));

                Formula.Layout.DeleteWidget(model3d); // 削除されたウィジェットは連携から外れる
                // Both the original handler and the reverse one lose the deleted widget.
                Assert.Null(handler.TargetWidget);
                Assert.Empty(handler.Listeners);
                Assert.Null(reverse.TriggerWidget);
                Assert.Empty(reverse.Triggers);
            }
        }

        [Fact]
        public void Model3dToTable_FilterColumnIsChosenFromTheTargetColumns()
        {
            var model3d = NewWidget(WidgetType.Model3d, "View");
            var bom = NewWidget(WidgetType.BoMTableWidget, "Bom");
            ((ITableWidgetOption)bom.Option).AddColumn();
            var other = NewWidget(WidgetType.BoMTableWidget, "Other");
            using (var page = new AtTriggerActionPageViewModel())
            {
                var vm = NewTriggerAction(page);
                vm.TriggerWidget.Value = VMPool.Get(model3d);
                vm.TargetWidget.Value = VMPool.Get(bom);

                Assert.True(vm.CanSelectFilterColumn.Value);
                // The filter choices mirror the target's columns in the same order.
                Assert.Equal(bom.TableContents.Columns, vm.FilterColumnViewModels.Select(x => x.Model));
                Assert.True(vm.SingleColumn.HasErrors);
                vm.FilterColumnViewModels[0].IsSelected = true;
                // Selecting a column view model updates the model's FilterColumns at once.
                Assert.Equal(new[] { bom.TableContents.Columns[0] }, vm.Model.FilterColumns);
                vm.SingleColumn.Value = vm.FilterColumnViewModels[0];
                Assert.False(vm.SingleColumn.HasErrors);

                vm.TargetWidget.Value = VMPool.Get(other); // 前のターゲットの列は外れる
                Assert.Null(vm.Model.FilterColumns);
                Assert.Null(vm.Model.SingleColumn);

                ((ITableWidgetOption)other.Option).AddColumn();
                // A column on the new target is selected first, so the next step can show the
                // selection being dropped.
                vm.FilterColumnViewModels[0].IsSelected = true;
                other.DisplayType = WidgetType.CSVTableWidget; // 種類の変わったターゲットからは外れる
                Assert.Null(vm.Model.TargetWidget);
                Assert.Null(vm.Model.FilterColumns);
                Assert.Empty(vm.Model.Listeners);
                Assert.Empty(vm.FilterColumnViewModels);

                vm.TargetWidget.Value = VMPool.Get(bom);
                vm.FilterColumnViewModels[0].IsSelected = true;
                Formula.Layout.DeleteWidget(bom); // 削除されたターゲットからも外れる
                Assert.Null(vm.Model.FilterColumns);
                Assert.Empty(vm.Model.Listeners);
                // After the deletion the target property reports an error because a target is
                // required again.
                Assert.True(vm.TargetWidget.HasErrors);
            }
        }

        [Fact]
        public void TableToTable_TargetPropertyKeyIsRequired()
        {
            var bom = NewWidget(WidgetType.BoMTableWidget, "Bom");
            var pmi = NewWidget(WidgetType.PMITableWidget, "Pmi");
            using (var page = new AtTriggerActionPageViewModel())
            {
                var vm = NewTriggerAction(page);
                vm.TriggerWidget.Value = VMPool.Get(bom);
                vm.TargetWidget.Value = VMPool.Get(pmi);

                // Between two tables, the target key stays in error until it is set. It is stored
                // converted in the same way as the source key.
                Assert.True(vm.TargetUserPropertyKey.HasErrors);
                vm.TargetUserPropertyKey.Value = "PMIText";
                Assert.Equal(AtWidget.ToUserObjectKey("PMIText"), vm.Model.TargetPropertyKey);
            }
        }

        [Fact]
        public void CarouselAndWebView_ActOnTheDocument()
        {
            var carousel = NewWidget(WidgetType.CarouselWidget, "Carousel");
            var webView = NewWidget(WidgetType.WebView, "Web");
            var model3d = NewWidget(WidgetType.Model3d, "View");
            using (var page = new AtTriggerActionPageViewModel())
            {
                var vm = NewTriggerAction(page);
                vm.TriggerWidget.Value = VMPool.Get(carousel);
                // A carousel trigger offers the Document pseudo-item as a target and only the
                // PrintViews service.
                Assert.Contains(AtTriggerActionViewModel.ComboBoxItem.Document, vm.TargetWidgetCandidates);
                Assert.Equal(ServiceNameType.PrintViews, vm.ActionServices.Single());

                vm.TargetWidget.Value = AtTriggerActionViewModel.ComboBoxItem.Document;
                Assert.Equal("printViews", vm.Model.Service.Name);
                Assert.True(vm.IsPrintViewsInputVisible.Value);
                // Print views needs a 3D widget, a carousel and a render mode. Each one stays in
                // error until it is set.
                Assert.True(vm.Model3dWidget.HasErrors && vm.ViewCarouselWidget.HasErrors && vm.RenderMode.HasErrors);
                // Only 3D model widgets are offered, so the carousel and the web view are
                // excluded.
                Assert.Equal(new[] { model3d }, vm.Model3dWidgetCandidates.Select(x => x.Model));
                vm.Model3dWidget.Value = VMPool.Get(model3d);
                vm.ViewCarouselWidget.Value = VMPool.Get(carousel);
                vm.RenderMode.Value = RenderModeType.Solid;
                Assert.False(vm.Model3dWidget.HasErrors || vm.ViewCarouselWidget.HasErrors || vm.RenderMode.HasErrors);

                // A second trigger action is created on the same page, while the first one stays
                // in place.
                var web = NewTriggerAction(page);
                web.TriggerWidget.Value = VMPool.Get(webView);
                Assert.Equal(ServiceNameType.OpenURL, web.ActionServices.Single());
                web.TargetWidget.Value = AtTriggerActionViewModel.ComboBoxItem.Document;
                Assert.Equal("openURL", web.Model.Service.Name);
                Assert.Equal(webView.Id, web.Model.Triggers.Single().WidgetId); // Webビューにイベントはない
                Assert.Equal("openURL", web.Model.Listeners.Single().Method);
            }
        }

        [Fact]
        public void Id_IsRequiredAndUnique()
        {
            using (var page = new AtTriggerActionPageViewModel())
            {
                var (a, b) = (NewTriggerAction(page), NewTriggerAction(page));
                // New trigger actions get distinct generated ids.
                Assert.NotEqual(a.Id.Value, b.Id.Value);

                b.Id.Value = a.Id.Value;
                // A duplicate id flags both of the actions that share it, not only the one just
                // edited.
                Assert.True(a.Id.HasErrors && b.Id.HasErrors);
                b.Id.Value = "";
                Assert.True(b.Id.HasErrors);

                // The page deletes whichever action is selected. Deleting b removes its model from
                // both TriggerActions and Handlers, and a is left untouched.
                page.SelectedTriggerAction.Value = b;
                page.Delete.Execute();
                Assert.Equal(new[] { a.Model }, Formula.Relation.TriggerActions);
                Assert.Equal(new AtHandler[] { a.Model }, Formula.Relation.Handlers);
            }
        }
    }
}
