/*
 * Tests the page view models for data sources, layers, widgets and trigger/action links, all over
 * the shared formula. Single pages are made in using blocks and disposed at the end. The whole
 * main window view model is built where one page reacts to another: adding CV widgets for a
 * CvResult source, or offering target widgets to a trigger/action. Validation is checked through
 * HasErrors on both the item and the page. Delete and Move act on the page's selected item.
 */
using System.Linq;
using AtFormula;
using AtUI.Pages.ViewModels;
using Xunit;

namespace AtUI.Tests
{
    public class PageTests : FormulaTestBase
    {
        [Fact]
        public void DataSources_AddDeleteAndRequireAUniqueId()
        {
            using (var page = new AtDataSourcePageViewModel())
            {
                // Two rows are added; an empty id is an error.
                page.Add.Execute();
                page.Add.Execute();
                var (first, second) = (page.DataSources[0], page.DataSources[1]);

                first.Id.Value = "";
                Assert.True(first.HasErrors.Value);
                first.Id.Value = "inputfile";
                // A shared id marks both rows and the page, and renaming one clears both.
                second.Id.Value = "inputfile";
                Assert.True(first.HasErrors.Value && second.HasErrors.Value);
                Assert.True(page.HasErrors.Value);
                second.Id.Value = "other";
                Assert.False(first.HasErrors.Value || second.HasErrors.Value);

                // Delete removes the selected row's data source from the model.
                page.SelectedDataSource.Value = second;
                page.Delete.Execute();
                Assert.Equal(new[] { "inputfile" }, Formula.Metadata.DataSources.Select(x => x.Id));
            }
        }

        [Fact]
        public void DataSources_CvResultTypeAddsTheMissingCvWidgetsAndRemovesThem()
        {
            using (var main = new AtMainWindowViewModel()) // ウィンドウと同じく、4ページとも生きている
            {
                var page = main.DataSourcePage.Value;
                // A CvBar widget already exists before the source becomes CvResult.
                var existing = Formula.Layout.AddWidget();
                existing.DisplayType = WidgetType.CvBar;
                page.Add.Execute();
                var source = page.DataSources[0];
                source.DataSourceType.Value = AtEnumViewModel<DataSourceType>.Get(DataSourceType.ENF);
                var bom = Formula.Layout.AddWidget();
                bom.DisplayType = WidgetType.BoMTableWidget; // その編集画面がENFのデータソースを並べる

                // Switching to CvResult adds the missing CV widgets. The result is 11 widgets
                // whose types together equal CvWidgetTypes, and every added widget is bound to
                // this source.
                source.DataSourceType.Value = AtEnumViewModel<DataSourceType>.Get(DataSourceType.CvResult);

                var cvWidgets = Formula.Layout.Widgets.Where(x => x != bom).ToList();
                Assert.Equal(11, cvWidgets.Count);
                Assert.Equal(AtWidget.CvWidgetTypes, cvWidgets.Select(x => x.Type).ToHashSet());
                Assert.All(cvWidgets.Where(x => x != existing), x => Assert.Same(source.Model, x.Option.DataSource));

                // Opening the drop-down lists CvResult for the source that holds it but not for a
                // second source.
                source.DropDownOpen.Execute();
                Assert.Contains(AtEnumViewModel<DataSourceType>.Get(DataSourceType.CvResult), source.SelectableDataSourceTypes);
                page.Add.Execute();
                page.DataSources[1].DropDownOpen.Execute();
                Assert.DoesNotContain(AtEnumViewModel<DataSourceType>.Get(DataSourceType.CvResult), page.DataSources[1].SelectableDataSourceTypes);

                // Going back to ENF removes every CV widget, including the one made before, and
                // leaves only the BoM table; the id typed afterwards reaches the model.
                source.DataSourceType.Value = AtEnumViewModel<DataSourceType>.Get(DataSourceType.ENF);
                Assert.Equal(new[] { bom }, Formula.Layout.Widgets);
                source.Id.Value = "enf";
                Assert.Equal("enf", source.Model.Id);

                // Deleting the source once it is DQM leaves the widgets unchanged.
                source.DataSourceType.Value = AtEnumViewModel<DataSourceType>.Get(DataSourceType.DQM);
                page.SelectedDataSource.Value = source;
                page.Delete.Execute();
                Assert.Equal(new[] { bom }, Formula.Layout.Widgets);
            }
        }

        [Fact]
        public void Layers_AppearInThePageWithNamesUniqueAcrossLayersAndGroups()
        {
            using (var page = new AtLayerPageViewModel())
            {
                // The page lists the user layer and the group in creation order.
                var layer = AtLayer.CreateLayer("A", null);
                var group = AtLayer.CreateLayerGroup("G", null);
                Formula.Layout.AddWidget(); // 自動生成レイヤーはページに出ない

                Assert.Equal(new[] { layer, group }, page.Layers.Select(x => x.Model));
                var layerVM = page.Layers[0];
                // A layer name equal to a group's name is an error on both the row and the page.
                layerVM.Name.Value = "G";
                Assert.True(layerVM.HasErrors.Value);
                Assert.True(page.HasErrors.Value);
                layerVM.Name.Value = "B";
                Assert.False(page.HasErrors.Value);
            }
        }

        [Fact]
        public void Layers_ReservedPrefixesAreRefused()
        {
            // Each reserved prefix has its own message: "ELY_DPS1" reports ELY_DPS, and "ELYX"
            // reports ELY, with exactly one error each time.
            var layerVM = VMPool.Get<AtLayer, AtLayerViewModel>(AtLayer.CreateLayer("A", null));

            layerVM.Name.Value = "ELY_DPS1";
            Assert.Equal("ELY_DPS is a reserved prefix", layerVM.Name.GetErrors(null).Cast<object>().Single());
            layerVM.Name.Value = "ELYX";
            Assert.Equal("ELY is a reserved prefix", layerVM.Name.GetErrors(null).Cast<object>().Single());
        }

        [Fact]
        public void Layers_GroupListIsInNameOrderAndFollowsRenames()
        {
            var layer = AtLayer.CreateLayer("L", null);
            var zeta = AtLayer.CreateLayerGroup("Zeta", null);
            AtLayer.CreateLayerGroup("Alpha", null);
            var layerVM = VMPool.Get<AtLayer, AtLayerViewModel>(layer);

            // The list starts with "No Layer Group" and then groups in name order; renaming Zeta
            // to Beta updates the same entry at index 2.
            Assert.Equal(new[] { "No Layer Group", "Alpha", "Zeta" }, layerVM.Groups.Select(x => x.DisplayName.Value));
            zeta.Name = "Beta";
            Assert.Equal("Beta", layerVM.Groups[2].DisplayName.Value);

            // Choosing a group sets the layer's GroupId and adds it to the group's Children.
            layerVM.SelectedLayerGroup.Value = layerVM.Groups[2];
            Assert.Equal(zeta.Id, layer.GroupId);
            Assert.Contains(layer, zeta.Children);
        }

        [Fact]
        public void Layers_TooltipListsChildrenAndDeleteNeedsForceOnlyWithChildren()
        {
            var layer = AtLayer.CreateLayer("L", null);
            var group = AtLayer.CreateLayerGroup("G", null);
            var widget = Formula.Layout.AddWidget();
            widget.PlaceholderName = "Field1";
            widget.Layer = layer;
            layer.GroupId = group.Id;

            // Tooltips give a heading and then each child name indented by two spaces, or a single
            // line when there are no children.
            Assert.Equal("Widgets on the Layer:\n  Field1", AtLayerViewModel.GetTooltip(layer));
            Assert.Equal("Layers in the Layer Group:\n  L", AtLayerViewModel.GetTooltip(group));
            Assert.Equal("No Widgets on the Layer.", AtLayerViewModel.GetTooltip(AtLayer.CreateLayer("Empty", null)));

            // Delete(false) refuses a group that still has children and returns false.
            // Delete(true) removes it and clears the layer's GroupId, and an empty layer is
            // deleted without force.
            Assert.False(group.Delete(false));
            Assert.True(group.Delete(true));
            Assert.Null(layer.GroupId);
            Assert.True(layer.Delete(true));
            Assert.False(AtLayer.IsNonAutogenLayer(widget.Layer)); // ウィジェットは自動生成レイヤーに戻る
            Assert.True(Formula.Layout.Layers.Single(x => x.Name == "Empty").Delete(false));
        }

        [Fact]
        public void Widgets_AddDeleteAndMove()
        {
            using (var page = new AtWidgetPageViewModel())
            {
                // Add selects the newly added widget, so second is the selection.
                page.Add.Execute();
                page.Add.Execute();
                var (first, second) = (page.Widgets[0], page.Widgets[1]);
                Assert.Same(second, page.SelectedWidget.Value);

                // Move(true) moves the selected widget toward the front, and the selection stays
                // with it.
                page.Move.Execute(true);
                Assert.Equal(new[] { second.Model, first.Model }, Formula.Layout.Widgets);
                Assert.Same(second, page.SelectedWidget.Value);

                // Delete removes the selected widget.
                page.Delete.Execute();
                Assert.Equal(new[] { first.Model }, Formula.Layout.Widgets);
            }
        }

        [Fact]
        public void Widgets_NameIsRequiredUniqueAndNotReserved()
        {
            var a = VMPool.Get(Formula.Layout.AddWidget());
            var b = VMPool.Get(Formula.Layout.AddWidget());
            a.Model.DisplayType = b.Model.DisplayType = WidgetType.PlainText; // 種類を持つウィジェットのエラーが集計される

            // Missing, reserved and duplicate names are each errors; unique names clear both
            // widgets.
            Assert.True(a.HasErrors.Value); // 名前なし
            a.WidgetName.Value = "ELY_1";
            Assert.True(a.HasErrors.Value);
            a.WidgetName.Value = "Field";
            b.WidgetName.Value = "Field";
            Assert.True(a.HasErrors.Value && b.HasErrors.Value);
            b.WidgetName.Value = "Field2";
            Assert.False(a.HasErrors.Value || b.HasErrors.Value);
        }

        [Fact]
        public void Widgets_TypeListOffersEachCvTypeOnceAndOnlyWithACvResultSource()
        {
            // With no CvResult source, CvBar is not offered and the list has no duplicates.
            var widget = VMPool.Get(Formula.Layout.AddWidget());
            widget.DropDownOpen.Execute();
            Assert.DoesNotContain(widget.SelectableWidgetTypes, x => x.Value == WidgetType.CvBar);
            Assert.Equal(widget.SelectableWidgetTypes.Count, widget.SelectableWidgetTypes.Distinct().Count());

            // With a CvResult source and an existing CvBar, CvGauge is offered but CvBar is not.
            Formula.Metadata.AddDataSource().Type = DataSourceType.CvResult; // 自動追加はページのビューモデルが行う
            var cv = Formula.Layout.AddWidget();
            cv.DisplayType = WidgetType.CvBar;
            widget.DropDownOpen.Execute();
            Assert.Contains(widget.SelectableWidgetTypes, x => x.Value == WidgetType.CvGauge);
            Assert.DoesNotContain(widget.SelectableWidgetTypes, x => x.Value == WidgetType.CvBar);
            Assert.Equal(widget.SelectableWidgetTypes.Count, widget.SelectableWidgetTypes.Distinct().Count());

            // With the type cleared, CvGauge is still offered.
            widget.Model.DisplayType = null; // 種類のないウィジェット
            widget.DropDownOpen.Execute();
            Assert.Contains(widget.SelectableWidgetTypes, x => x.Value == WidgetType.CvGauge);
        }

        [Fact]
        public void Widgets_PickModeBelongsToOneWidgetAtATime()
        {
            var a = VMPool.Get(Formula.Layout.AddWidget());
            // InstanceToSetFieldName is static: turning pick mode on for b takes it away from a,
            // and turning it off clears the holder.
            a.CanSetWidgetNameByPick.Value = true;
            var b = VMPool.Get(Formula.Layout.AddWidget());
            Assert.Same(a, AtWidgetViewModel.InstanceToSetFieldName.Value);

            b.CanSetWidgetNameByPick.Value = true;
            Assert.Same(b, AtWidgetViewModel.InstanceToSetFieldName.Value);
            Assert.False(a.CanSetWidgetNameByPick.Value);
            b.CanSetWidgetNameByPick.Value = false;
            Assert.Null(AtWidgetViewModel.InstanceToSetFieldName.Value);
        }

        [Fact]
        public void Widgets_ChoosingATypeGivesOptionDisplayAndAppearanceViewModels()
        {
            var textFilter = Formula.Layout.AddWidget();
            textFilter.DisplayType = WidgetType.TextFilterWidget;
            textFilter.Appearance = null; // 外観のビューモデル（WPFの色）はMonoでは作れない
            using (var main = new AtMainWindowViewModel())
            {
                main.WidgetPage.Value.Add.Execute();
                var widget = main.WidgetPage.Value.SelectedWidget.Value;
                // A new widget has no option view model until a type is chosen.
                Assert.Null(widget.Option.Value);

                // Choosing BoM table builds option, display and appearance view models, and the
                // model's DisplayType is stored as Table.
                widget.SelectedWidgetType.Value = AtEnumViewModel<WidgetType>.Get(WidgetType.BoMTableWidget);

                Assert.IsType<BoMTableOptionViewModel>(widget.Option.Value);
                Assert.IsType<WidgetDisplayViewModel>(widget.Display.Value);
                Assert.IsType<DummyAppearance>(widget.Appearance.Value);
                Assert.Equal(WidgetType.Table, widget.Model.DisplayType);

                // 表がトリガー/アクションの対象候補から外れても、ウィジェットの行は生きている
                main.TriggerActionPage.Value.Add.Execute();
                var triggerAction = main.TriggerActionPage.Value.SelectedTriggerAction.Value;
                // Once the text filter is the trigger, the table is a target candidate, and it
                // stops being one after changing to a static image.
                triggerAction.TriggerWidget.Value = VMPool.Get(textFilter);
                Assert.Contains(widget, triggerAction.TargetWidgetCandidates);
                widget.SelectedWidgetType.Value = AtEnumViewModel<WidgetType>.Get(WidgetType.StaticImage);
                Assert.DoesNotContain(widget, triggerAction.TargetWidgetCandidates);
                // The widget view model still writes its name and later type changes to the model.
                widget.WidgetName.Value = "Image";
                Assert.Equal("Image", widget.Model.PlaceholderName);
                widget.SelectedWidgetType.Value = AtEnumViewModel<WidgetType>.Get(WidgetType.PlainText);
                Assert.Equal(WidgetType.PlainText, widget.Model.DisplayType);
            }
        }
    }
}
