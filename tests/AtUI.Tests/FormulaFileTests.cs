/*
 * Round-trip tests for formula files. The first builds a formula through model calls and saves it
 * with the view model command. It then changes the model, reopens the file and saves again,
 * comparing both file texts and what the pages show. The second checks that Load keeps saved
 * option values and drops a deleted target. It also checks that no PropertyChanged for
 * ShowViewOwnerName appears while loading, that Loaded comes last and that LoadingFormula ends
 * false.
 */
using System;
using System.IO;
using System.Linq;
using AtFormula;
using AtFormula.Interactions;
using AtUI.Pages.ViewModels;
using Xunit;

namespace AtUI.Tests
{
    public class FormulaFileTests : FormulaTestBase
    {
        /// <summary>
        /// Each call gives a new path, so tests never read each other's files.
        /// </summary>
        private static string TempFile() => Path.Combine(Path.GetTempPath(), "formula-" + System.Guid.NewGuid().ToString("N") + ".json");

        [Fact]
        public void SavedFormulaOpensAgainAsTheSameFormulaInTheOpenPages()
        {
            using (var main = new AtMainWindowViewModel())
            {
                var dataSource = Formula.Metadata.AddDataSource();
                dataSource.Id = "inputfile";
                var bom = Formula.Layout.AddWidget();
                bom.PlaceholderName = "Bom";
                bom.DisplayType = WidgetType.BoMTableWidget;
                bom.Option.DataSource = dataSource;
                var table = (ITableWidgetOption)bom.Option;
                // A new BoM option already has one column, so after one AddColumn both Columns[0]
                // and Columns[1] exist.
                table.AddColumn();
                table.Columns[0].Title = "Name";
                table.Columns[1].Title = "Quantity";
                table.AddFilter();
                table.Filters[0].FilterString = "Bolt";
                var text = Formula.Layout.AddWidget();
                text.PlaceholderName = "Text";
                text.DisplayType = WidgetType.InitialText;
                var group = AtLayer.CreateLayerGroup("Group", null);
                bom.Layer = AtLayer.CreateLayer("Layer", group.Id);
                var triggerAction = Formula.Relation.AddTriggerAction();
                triggerAction.TriggerWidget = bom;
                triggerAction.TargetWidget = text;
                triggerAction.PropertyKey = AtWidget.ToUserObjectKey("PartNumber");
                // The first path holds the original save; the second holds a save of the reopened
                // formula for text comparison.
                var (path, again) = (TempFile(), TempFile());

                main.FormulaViewModel.Save.Execute(path);
                // Deleting a widget and renaming the data source after saving means the assertions
                // below pass only if Open replaced them with the file's contents.
                Formula.Layout.DeleteWidget(bom);
                dataSource.Id = "changed";
                main.FormulaViewModel.Open.Execute(path);
                Formula.Save(again);

                // Identical text shows that Save, Load and Save keep every saved value and its
                // order.
                Assert.Equal(File.ReadAllText(path), File.ReadAllText(again));
                Assert.Equal("inputfile", main.DataSourcePage.Value.DataSources.Single().Id.Value);
                Assert.Equal(new[] { "Bom", "Text" }, main.WidgetPage.Value.Widgets.Select(x => x.WidgetName.Value));
                var loadedBom = main.WidgetPage.Value.Widgets[0];
                Assert.Equal(new[] { "Name", "Quantity" }, ((BoMTableOptionViewModel)loadedBom.Option.Value).ColumnSettings.Select(x => x.HeaderNamePDF.Value));
                Assert.Equal("Layer", loadedBom.Model.Layer.Name);
                Assert.Equal(new[] { "Group", "Layer" }, main.LayerPage.Value.Layers.Select(x => x.Name.Value));
                // Layers[1] is "Layer", and its group is shown by name.
                Assert.Equal("Group", main.LayerPage.Value.Layers[1].SelectedLayerGroup.Value.DisplayName.Value);
                var loadedTriggerAction = main.TriggerActionPage.Value.TriggerActions.Single();
                Assert.Same(loadedBom, loadedTriggerAction.TriggerWidget.Value);
                Assert.Equal("PartNumber", loadedTriggerAction.UserPropertyKey.Value);
                Assert.Equal("setText", loadedTriggerAction.Model.Listeners.Single().Method);
            }
        }

        [Fact]
        public void Load_SetsLoadingFormulaSoOptionsKeepTheSavedValuesAndPublishesLoaded()
        {
            var selector = Formula.Layout.AddWidget();
            selector.DisplayType = WidgetType.ViewSelectorWidget;
            selector.ViewSelectorContents.ShowViewOwnerName = false;
            var view = Formula.Layout.AddWidget();
            view.DisplayType = WidgetType.Model3d;
            selector.ViewSelectorContents.TargetWidget = view;
            Formula.Layout.DeleteWidget(view); // 削除されたウィジェットは3Dビューから外れる
            var path = TempFile();
            Formula.Save(path);

            var seen = new System.Collections.Generic.List<object>();
            // Only interactions published while the subscription is open, that is during Load, are
            // collected.
            using (AtFormula.AtFormula.Interaction.Subscribe(seen.Add))
            {
                Formula.Load(path);
            }

            Assert.False(Formula.Layout.Widgets.Single().ViewSelectorContents.ShowViewOwnerName);
            Assert.Null(Formula.Layout.Widgets.Single().ViewSelectorContents.TargetWidget);
            // The restored false value must not be reported as a property change while loading.
            Assert.DoesNotContain(seen.OfType<PropertyChanged>(), x => x.PropertyName == nameof(AtWidget.ViewSelectorContents_.ShowViewOwnerName));
            // Loaded must be the last interaction published.
            Assert.IsType<Loaded>(seen.Last());
            Assert.False(Formula.LoadingFormula);
        }
    }
}
