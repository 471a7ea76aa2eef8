/*
 * Tests the option view models that sit over widget options. OptionViewModel makes a named widget
 * of the given type and can attach a data source, found by id or newly created. It then fetches
 * the option's view model from VMPool, so calls with the same id share one data source. Each test
 * drives commands and reactive properties, then checks both HasErrors and the values written
 * through to the model. Required links to other widgets are covered too: 3D views and BoM tables
 * that must exist on the same data source.
 */
using System.Linq;
using AtFormula;
using AtUI.Pages.ViewModels;
using Xunit;

namespace AtUI.Tests
{
    public class OptionTests : FormulaTestBase
    {
        private static T OptionViewModel<T>(WidgetType type, string dataSourceId = null) where T : class
        {
            // Names are "W" plus the widget count, so widgets made one after another in a test get
            // W1, W2 and so on.
            var widget = Formula.Layout.AddWidget();
            widget.PlaceholderName = "W" + Formula.Layout.Widgets.Count;
            widget.DisplayType = type;
            if (dataSourceId != null)
            {
                // Looking up by id first lets several widgets in one test share the same source
                // object.
                widget.Option.DataSource = Formula.Metadata.DataSources.FirstOrDefault(x => x.Id == dataSourceId) ?? NewDataSource(dataSourceId);
            }
            // The cast to T throws when the pooled view model is of another kind.
            return (T)VMPool.Get<IWidgetOption, IWidgetOptionViewModel>(widget.Option);
        }

        private static AtDataSource NewDataSource(string id)
        {
            var dataSource = Formula.Metadata.AddDataSource();
            dataSource.Id = id;
            return dataSource;
        }

        [Fact]
        public void Table_NewTableGetsOneColumnAndColumnsAddDeleteAndMove()
        {
            // A new BoM table view model starts with one column. After Add, selecting the first
            // column and running Move(false) puts it at index 1. Delete removes the selected
            // column, so the model is left with only the added one.
            var vm = OptionViewModel<BoMTableOptionViewModel>(WidgetType.BoMTableWidget);
            Assert.Single(vm.ColumnSettings);
            var first = vm.ColumnSettings[0];

            vm.Add.Execute();
            vm.SelectedColumn.Value = first;
            vm.Move.Execute(false);
            Assert.Same(first, vm.ColumnSettings[1]);
            vm.Delete.Execute();
            Assert.Equal(new[] { vm.ColumnSettings[0].Model }, ((ITableWidgetOption)vm.Model).Columns);
        }

        [Fact]
        public void Table_ColumnWidthsArePositiveAndTotal100OrAtMost100WithAStar()
        {
            // Traced widths: 60 and 40 make 100 and pass. 60 and 50 make 110, which marks both
            // columns. A negative width is an error. With "*" on one column, the others only need
            // to stay at or below 100, so 60 passes and 120 fails.
            var vm = OptionViewModel<CSVTableOptionViewModel>(WidgetType.CSVTableWidget);
            vm.Add.Execute();
            var (a, b) = (vm.ColumnSettings[0], vm.ColumnSettings[1]);

            a.Size.Value = "60";
            b.Size.Value = "40";
            Assert.False(a.Size.HasErrors || b.Size.HasErrors);
            b.Size.Value = "50";
            Assert.True(a.Size.HasErrors && b.Size.HasErrors);
            b.Size.Value = "-5";
            Assert.True(b.Size.HasErrors);
            b.Size.Value = "*";
            Assert.False(a.Size.HasErrors || b.Size.HasErrors);
            a.Size.Value = "120";
            Assert.True(a.Size.HasErrors);
        }

        [Fact]
        public void Table_FiltersAddDeleteAndSwitchBetweenSystemAndUserKeysKeepingEachChoice()
        {
            // The filter starts on the "enf" data source with no key chosen.
            var vm = OptionViewModel<BoMTableOptionViewModel>(WidgetType.BoMTableWidget, "enf");
            vm.AddFilter.Execute();
            var filter = vm.FilterSettings.Single();
            var partNumber = BoMTableOptionViewModel.PropertyKeyToDispNameMap[BoMPropertyKey.PartNumber];

            // A system display name stores the system object key, and a typed user name stores the
            // user key. Switching the flag back and forth restores each side's last choice: Part
            // Number on the system side, Maker on the user side.
            filter.PropertyKey.Value = partNumber;
            Assert.Equal(AtWidget.ToSystemObjectKey("PartNumber"), filter.Model.ObjectKey);
            filter.IsUserProperty.Value = true;
            filter.PropertyKey.Value = "Maker";
            Assert.Equal(AtWidget.ToUserObjectKey("Maker"), filter.Model.ObjectKey);
            filter.IsUserProperty.Value = false;
            Assert.Equal(partNumber, filter.PropertyKey.Value);
            filter.IsUserProperty.Value = true;
            Assert.Equal("Maker", filter.PropertyKey.Value);

            var column = vm.ColumnSettings.Single();
            // A column switched back from user to system does not keep the user key.
            column.IsUserProperty.Value = true;
            column.PropertyKey.Value = "Maker";
            column.IsUserProperty.Value = false;
            Assert.True(AtWidget.IsUserPropertyKey(column.ObjectKey.Value) is false);

            // DeleteFilter acts on SelectedFilter, so the filter is selected first.
            vm.SelectedFilter.Value = filter;
            vm.DeleteFilter.Execute();
            Assert.Empty(vm.FilterSettings);
            Assert.True(vm.ColumnSettings.Single().HasErrors.Value); // 見出しがない
            Assert.True(vm.HasErrors.Value); // 列のエラーはフィルタの変化で消えない
        }

        [Fact]
        public void PmiTable_EveryTypeUncheckedIsAnErrorAndColumnsFollowTheChosenTypes()
        {
            var vm = OptionViewModel<PMITableOptionViewModel>(WidgetType.PMITableWidget);
            // PmiFilter exists on the option as soon as the table is made.
            Assert.Equal("properties.PMIType", ((PMITableOption)vm.Model).PmiFilter.Filter.ObjectKey); // 編集画面を開いてもキーは残る
            // The single PMI type filter row starts without errors.
            Assert.False(vm.PMITypeFilterSettings.Single().HasErrors.Value);
            var column = (PMITableColumn)vm.ColumnSettings.Single();
            var weldFlag = PMITableOptionViewModel.PropertyKeyToDispNameMap[PMIPropertyKey.WpoFlag];
            // The column is set to the WpoFlag property. It loses that property when
            // ContainLineWeld is turned off and gets it back when ContainLineWeld is turned on
            // again.
            column.PropertyKey.Value = weldFlag;

            vm.Filter.ContainLineWeld.Value = false;
            Assert.Null(column.PropertyKey.Value);
            vm.Filter.ContainLineWeld.Value = true;
            Assert.Equal(weldFlag, column.PropertyKey.Value);

            // Unchecking all twelve PMI types marks both the filter and the whole view model as in
            // error.
            foreach (var contain in new[] { vm.Filter.ContainNote, vm.Filter.ContainDimension, vm.Filter.ContainDatum, vm.Filter.ContainDatumTarget, vm.Filter.ContainGDT, vm.Filter.ContainRoughness, vm.Filter.ContainBoC, vm.Filter.ContainLineWeld, vm.Filter.ContainSpotWeld, vm.Filter.ContainLocator, vm.Filter.ContainOther, vm.Filter.ContainTable })
            {
                contain.Value = false;
            }
            Assert.True(vm.Filter.HasErrors.Value);
            Assert.True(vm.HasErrors.Value);
        }

        [Fact]
        public void NotesList_3dViewCandidatesShareItsDataSourceAndAreRequiredWhenLinked()
        {
            // Only Model3d widgets on the same data source are candidates: the "other" one is left
            // out.
            var vm = OptionViewModel<ListOptionViewModel>(WidgetType.NotesListWidget, "enf");
            var sameSource = OptionViewModel<Model3dOptionViewModel>(WidgetType.Model3d, "enf").Model.Widget;
            OptionViewModel<Model3dOptionViewModel>(WidgetType.Model3d, "other");

            Assert.Equal(new[] { sameSource }, vm.Candidate3dViews);
            // Turning on SelectPmiWhenSelectedInTarget picks the only candidate.
            vm.SelectPmiWhenSelectedInTarget.Value = true;
            Assert.Same(sameSource, vm.Selected3dView.Value);

            // Deleting that widget updates the candidates at once and leaves the required
            // selection in error.
            Formula.Layout.DeleteWidget(sameSource);
            Assert.Empty(vm.Candidate3dViews);
            Assert.True(vm.Selected3dView.HasErrors);
            // Adding and deleting a filter makes the view model recompute its errors.
            vm.AddFilter.Execute();
            vm.SelectedFilter.Value = vm.FilterSettings.Single();
            vm.DeleteFilter.Execute();
            Assert.True(vm.HasErrors.Value); // 3Dビューのエラーはフィルタの変化で消えない
        }

        [Fact]
        public void ViewSelector_3dViewIsRequiredFromTheSameDataSource()
        {
            var vm = OptionViewModel<ViewSelectorOptionViewModel>(WidgetType.ViewSelectorWidget, "enf");
            // There is no 3D view yet, so the required selection starts in error.
            Assert.True(vm.Selected3dView.HasErrors);
            vm.AddFilter.Execute(); // キーのないフィルタ行

            // Adding a Model3d on the same source updates the candidates, selects it and writes it
            // to the widget's ViewSelectorContents.TargetWidget.
            var view = OptionViewModel<Model3dOptionViewModel>(WidgetType.Model3d, "enf").Model.Widget;

            Assert.Equal(new[] { view }, vm.Candidate3dViews);
            Assert.Same(view, vm.Selected3dView.Value);
            Assert.Same(view, vm.Model.Widget.ViewSelectorContents.TargetWidget);
            Assert.True(vm.HasErrors.Value); // フィルタ行のエラーは3Dビューが決まっても残る
        }

        [Fact]
        public void UserAttributeTable_BomTableIsRequiredAndGivesItsDataSource()
        {
            // The BoM table is made first, so the new user attribute table finds it as its only
            // candidate.
            var bom = OptionViewModel<BoMTableOptionViewModel>(WidgetType.BoMTableWidget, "enf").Model.Widget;
            var vm = OptionViewModel<UserAttributeTableOptionViewModel>(WidgetType.UserAttributesTableWidget);

            // Selecting it gives the user attribute table the BoM table's data source.
            Assert.Equal(new[] { bom }, vm.CandidateBomTables);
            Assert.Same(bom, vm.SelectedBomTable.Value);
            Assert.Equal("enf", vm.Model.DataSource.Id);

            // The table comes with a key column and a value column; the key's display name ends in
            // "(Name)".
            var (key, value) = (vm.ColumnSettings[0], vm.ColumnSettings[1]);
            Assert.EndsWith("(Name)", key.DisplayName);
            key.Size.Value = "40";
            value.Size.Value = "60";
            Assert.False(key.Size.HasErrors || value.Size.HasErrors); // 幅の規則は表示中の列を見直す

            // Deleting the BoM table leaves the required selection in error.
            Formula.Layout.DeleteWidget(bom);
            Assert.True(vm.SelectedBomTable.HasErrors);
        }

        [Fact]
        public void TextOptions_FieldsReachTheModelAndACustomPropertyNeedsAName()
        {
            var text = OptionViewModel<PlainTextOptionViewModel>(WidgetType.PlainText);
            // The Editable flag and the by-trigger-action choice are written straight to the
            // widget.
            text.TextFieldEditEnabled.Value = true;
            Assert.True(text.Model.Widget.TextContents.Editable);
            text.SelectedDataSource.Value = AtUI.Pages.ViewModels.ComboBoxItem.ByTriggerAction;
            Assert.True(text.Model.Widget.ByTriggerAction);

            var attribute = OptionViewModel<ModelAttributeTextOptionViewModel>(WidgetType.ModelAttributeText, "enf");
            var option = (ModelAttributeTextOption)attribute.Model;
            Assert.Equal(PropertyType.System, attribute.SelectedPropertyType.Value);
            // The system display name "Part Number" is stored as the key PartNumber.
            attribute.SystemPropertyKey.Value = "Part Number";
            Assert.Equal("PartNumber", option.PropertyKeyAsSystemProperty);
            attribute.SelectedPropertyType.Value = PropertyType.User;
            // ForceValidate shows the empty user key error before anything is typed; entering
            // Maker stores it and clears every error.
            attribute.UserPropertyKey.ForceValidate();
            Assert.True(attribute.UserPropertyKey.HasErrors);
            attribute.UserPropertyKey.Value = "Maker";
            Assert.Equal("Maker", option.PropertyKeyAsUserProperty);
            Assert.False(attribute.HasErrors.Value);

            var saved = Formula.Layout.AddWidget(); // ユーザー属性でキーのないまま読み込まれたもの
            saved.DisplayType = WidgetType.ModelAttributeText;
            ((ModelAttributeTextOption)saved.Option).PropertyType = PropertyType.User;
            // A view model built over a user-type option with no key reports the error at once,
            // without ForceValidate.
            var savedVM = (ModelAttributeTextOptionViewModel)VMPool.Get<IWidgetOption, IWidgetOptionViewModel>(saved.Option);
            Assert.True(savedVM.UserPropertyKey.HasErrors);
        }

        [Fact]
        public void Model3dViewImageAndButton_RequiredFieldsHold()
        {
            var model3d = OptionViewModel<Model3dOptionViewModel>(WidgetType.Model3d, "enf");
            var contents = ((Model3dOption)model3d.Model).Model3dContents;
            // Choosing Named needs a name, and entering Front stores both the name and the type.
            model3d.SelectedDefaultViewType = DefaultViewTypeOption.Named;
            model3d.DefaultViewName.ForceValidate();
            Assert.True(model3d.DefaultViewName.HasErrors);
            model3d.DefaultViewName.Value = "Front";
            Assert.Equal(("Front", DefaultViewTypeOption.Named), (contents.DefaultViewName, contents.DefaultViewType));
            // Default clears the stored name, and choosing Named again puts back the remembered
            // name.
            model3d.SelectedDefaultViewType = DefaultViewTypeOption.Default;
            Assert.Null(contents.DefaultViewName);
            model3d.SelectedDefaultViewType = DefaultViewTypeOption.Named;
            Assert.Equal("Front", contents.DefaultViewName); // 名前は戻る

            var viewImage = OptionViewModel<ViewImageOptionViewModel>(WidgetType.ViewImage, "enf");
            // A view image's view name is in error from the start, and the name typed later lands
            // in the option list.
            Assert.True(viewImage.ViewName.HasErrors);
            viewImage.ViewName.Value = "Top";
            Assert.Equal("Top", ((IImageWidgetOption)viewImage.Model).OptionList.ViewName);

            var button = OptionViewModel<ButtonOptionViewModel>(WidgetType.ButtonWidget);
            // A button is in error until it has a label, and the label is written to
            // ButtonContents.
            Assert.True(button.HasErrors.Value);
            button.ButtonLabel.Value = "Go";
            Assert.Equal("Go", button.Model.Widget.ButtonContents.ButtonLabel);
            Assert.False(button.HasErrors.Value);
        }

        [Fact]
        public void CvOptions_ParentOffTurnsChildrenOffAndAllChildrenOffTurnsParentOffUnlessKept()
        {
            var view = OptionViewModel<Cv3DViewOptionViewModel>(WidgetType.CvJungle);
            // Turning off the pop-up menu button turns off its child items, and turning it on
            // again restores them because all had been off.
            view.IsPopUpMenuButtonShown.Value = false;
            Assert.False(view.IsPopUpMenuShowPMIShown.Value || view.IsPopUpMenuShowUnselectedPartsShown.Value);
            view.IsPopUpMenuButtonShown.Value = true;
            Assert.True(view.IsPopUpMenuShowPMIShown.Value); // 子がすべて外れていれば、すべて戻る
            // Once all three children are off, the parent goes off too.
            view.IsPopUpMenuShowPMIShown.Value = false;
            view.IsPopUpMenuShowUnselectedPartsShown.Value = false;
            view.IsPopUpMenuHighlightWithTransparentFacesShown.Value = false;
            Assert.False(view.IsPopUpMenuButtonShown.Value);

            var list = OptionViewModel<CvDetailListOptionViewModel>(WidgetType.CvGauge);
            // For the list, turning off the group list pop-up menu leaves the group list itself on
            // but turns off its Add item.
            list.IsGroupListPopUpMenuShown.Value = false;
            Assert.True(list.IsGroupListShown.Value);
            Assert.False(list.IsGroupListPopUpMenuAddShown.Value);
        }

        [Fact]
        public void WidgetDisplay_LayerIsChosenFromTheListAndItsFlagsFollowBothWays()
        {
            // A user layer hidden at startup; the display view model lists "No Layer" first and
            // then this layer.
            var layer = AtLayer.CreateLayer("Layer1", null);
            layer.ShowAtStartup = false;
            var widget = Formula.Layout.AddWidget();
            widget.DisplayType = WidgetType.PlainText;
            var display = (WidgetDisplayViewModel)VMPool.Get<IWidgetOption, IWidgetDisplayViewModel>(widget.Option);

            Assert.Equal(new[] { "No Layer", "Layer1" }, display.FilteredLayerItems.Select(x => x.DisplayName));
            // Choosing the layer puts the widget on it and reads the layer's ShowAtStartup flag.
            display.SelectedLayerItem.Value = display.FilteredLayerItems[1];
            Assert.Same(layer, widget.Layer);
            Assert.False(display.IsShowAtStartup.Value);

            // The flags work both ways: the lock set in the view model reaches the layer, and the
            // layer's ShowAtStartup reaches the view model.
            display.IsLockShowHide.Value = true;
            Assert.True(layer.Locked);
            layer.ShowAtStartup = true;
            Assert.True(display.IsShowAtStartup.Value);

            display.SelectedLayerItem.Value = display.FilteredLayerItems[0];
            Assert.False(AtLayer.IsNonAutogenLayer(widget.Layer));
            Assert.Empty(layer.Widgets);
        }
    }
}
