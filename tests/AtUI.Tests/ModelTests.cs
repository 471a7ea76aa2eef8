/*
 * Tests the formula model directly. Widgets are made through the shared layout and given a display
 * type, and the tests check the option, data model type, contents and appearance that this type
 * produces. Other tests cover moving table columns, filters, CV and text option flags, and the
 * DataType hierarchy. They also check how widget actions are matched to events and services, and
 * how triggers, inputs and listeners are written onto a handler. The last test listens to the
 * static Interaction stream during ordinary edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AtFormula;
using AtFormula.Interactions;
using AtFormula.Metadata;
using Xunit;

namespace AtUI.Tests
{
    public class ModelTests : FormulaTestBase
    {
        /// <summary>
        /// Setting DisplayType after AddWidget builds the option, so each widget made here already
        /// has an option of the matching kind.
        /// </summary>
        private static AtWidget NewWidget(WidgetType type)
        {
            var widget = Formula.Layout.AddWidget();
            widget.DisplayType = type;
            return widget;
        }

        [Fact]
        public void DisplayType_CreatesOptionFromInfoAndDisposesTheOldOne()
        {
            // The BoM table starts with a Table type, array-of-component data and table contents,
            // plus one filter added through its option.
            var widget = NewWidget(WidgetType.BoMTableWidget);
            var bom = Assert.IsType<BoMTableOption>(widget.Option);
            Assert.Equal(ActualWidgetType.Table, widget.Type);
            Assert.Equal(DataType.ArrayOfComponentProperty, widget.ReferDataModel().Type);
            Assert.NotNull(widget.TableContents);
            bom.AddFilter();

            // Switching to a view image is expected to replace the option, the actual type and the
            // data model type, and to drop the table contents.
            widget.DisplayType = WidgetType.ViewImage;

            Assert.IsType<ViewImageOption>(widget.Option);
            Assert.Equal(ActualWidgetType.Image, widget.Type);
            Assert.Equal(DataType.ViewImage, widget.ReferDataModel().Type);
            Assert.Null(widget.TableContents);
            Assert.Empty(widget.ReferDataModel().Filters); // 前の種類のフィルタは破棄される

            AtAppearance appearanceWhenOptionAnnounced = null;
            // The handler records the appearance at the moment Option is announced, so the check
            // that follows proves the appearance is already set when that notification fires.
            widget.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(AtWidget.Option)) appearanceWhenOptionAnnounced = widget.Appearance; };
            widget.DisplayType = WidgetType.Model3d;
            Assert.NotNull(widget.Appearance);
            Assert.Same(widget.Appearance, appearanceWhenOptionAnnounced); // ビューモデルはオプションの通知で外観を読む

            // Chart gives neither an option nor an actual type here.
            widget.DisplayType = WidgetType.Chart;
            Assert.Null(widget.Option);
            Assert.Null(widget.Type);
        }

        [Fact]
        public void WidgetInfo_IsCorrespondAndDefaultAppearance()
        {
            var widget = NewWidget(WidgetType.PMITableWidget);

            // Only the matching info class claims the widget, and a null widget is never claimed.
            Assert.True(new PMITableInfo().IsCorrespond(widget));
            Assert.False(new BoMTableInfo().IsCorrespond(widget)); // 同じ種類でもデータモデルが違う
            Assert.False(new PMITableInfo().IsCorrespond(null));
            // The PMI table's default appearance uses the CAD font and the BoM default does not;
            // plain text has no default appearance at all.
            Assert.True(widget.Appearance.UseCadFont);
            Assert.False(new BoMTableInfo().CreateDefaultAppearance().UseCadFont);
            Assert.NotNull(new Cv3DViewInfo().CreateDefaultAppearance());
            Assert.NotNull(new Model3dInfo().CreateDefaultAppearance());
            Assert.Null(new PlainTextInfo().CreateDefaultAppearance());
        }

        [Fact]
        public void TableOption_AddsDeletesAndMovesColumnsStoppingAtEitherEnd()
        {
            var option = (ITableWidgetOption)NewWidget(WidgetType.BoMTableWidget).Option;
            // Three AddColumn calls give three columns, and first is the one at index 0.
            option.AddColumn();
            option.AddColumn();
            option.AddColumn();
            var first = option.Columns[0];

            // MoveColumn returns the new index and clamps at both ends: true from index 0 stays at
            // 0, false gives 1 and then 2, and another false stays at 2 because there are three
            // columns.
            Assert.Equal(0, option.MoveColumn(first, true));
            Assert.Equal(1, option.MoveColumn(first, false));
            Assert.Equal(2, option.MoveColumn(first, false));
            Assert.Equal(2, option.MoveColumn(first, false));
            Assert.Same(first, option.Columns[2]);

            // Deleting the moved column leaves the two others.
            option.DeleteColumn(first);
            Assert.Equal(2, option.Columns.Count);
        }

        [Fact]
        public void TableOption_FiltersLiveOnTheDataModelAndDisposingClearsContents()
        {
            var widget = NewWidget(WidgetType.CSVTableWidget);
            var option = (ITableWidgetOption)widget.Option;

            // The filter added through the option is the same object the widget's data model
            // holds, so deleting it through the option empties the model's list.
            option.AddFilter();
            Assert.Same(widget.ReferDataModel().Filters[0], option.Filters.Single());
            option.DeleteFilter(option.Filters[0]);
            Assert.Empty(widget.ReferDataModel().Filters);

            // Disposing the option also sets the widget's TableContents to null.
            option.Dispose();
            Assert.Null(widget.TableContents);
        }

        [Fact]
        public void CarouselOption_KeepsWidgetTableContentsUntouched()
        {
            var widget = NewWidget(WidgetType.CarouselWidget);
            var option = (ITableWidgetOption)widget.Option;

            // A carousel keeps added columns in the option's own list while the widget's
            // TableContents stays null.
            option.AddColumn();

            Assert.Null(widget.TableContents);
            Assert.Single(option.Columns);
        }

        [Fact]
        public void CvOption_SetsItsFlagsOnceKeepsThemWhenMadeAgainAndClearsOnDispose()
        {
            // A CvGauge widget gets CvStubContents with the previous button shown and the
            // clear-selection button hidden.
            var widget = NewWidget(WidgetType.CvGauge);
            var contents = widget.CvStubContents;
            Assert.True(contents.IsPrevButtonShown);
            Assert.False(contents.IsClearSelectionButtonShown); // 3Dビューの項目

            // After a flag is changed, a second CvDetailListOption for the same widget reuses the
            // existing contents and does not reset the flag. Disposing that second option sets the
            // widget's CvStubContents to null.
            contents.IsPrevButtonShown = false;
            var again = new CvDetailListOption(widget);
            Assert.Same(contents, again.CvStubContents);
            Assert.False(contents.IsPrevButtonShown);

            again.Dispose();
            Assert.Null(widget.CvStubContents);
        }

        [Fact]
        public void TextOptions_AreNotEditableAndReactiveTextNeverIs()
        {
            // Plain text contents start out not editable.
            var widget = NewWidget(WidgetType.PlainText);
            Assert.False(widget.TextContents.Editable);

            widget.TextContents.Editable = true;
            new PlainTextOption(widget);
            Assert.True(widget.TextContents.Editable); // 既存の内容は保たれる
            // ReactiveTextOption turns Editable back to false even after it was set to true.
            new ReactiveTextOption(widget);
            Assert.False(widget.TextContents.Editable);
        }

        [Fact]
        public void ImageOptions_ViewImageGetsOptionListStaticImageLosesIt()
        {
            var widget = NewWidget(WidgetType.ViewImage);
            // A view image option's OptionList is the same object as the data model's Options.
            var list = ((IImageWidgetOption)widget.Option).OptionList;
            Assert.Same(widget.ReferDataModel().Options, list);
            Assert.NotNull(list);

            // Changing to a static image removes the list from both the data model and the option.
            widget.DisplayType = WidgetType.StaticImage;
            Assert.Null(widget.ReferDataModel().Options);
            Assert.Null(((IImageWidgetOption)widget.Option).OptionList);
        }

        [Fact]
        public void ViewSelectorOption_ShowsOwnerNameAndKeepsFilters()
        {
            // The view selector shows the owner name by default and shares its
            // ViewSelectorContents object with the widget; a filter added through it can be
            // deleted again.
            var option = (ViewSelectorOption)NewWidget(WidgetType.ViewSelectorWidget).Option;
            Assert.True(option.ViewSelectorContents.ShowViewOwnerName);
            Assert.Same(option.Widget.ViewSelectorContents, option.ViewSelectorContents);

            option.AddFilter();
            option.DeleteFilter(option.Filters.Single());
            Assert.Empty(option.Filters);
        }

        [Fact]
        public void DataType_IsFollowsTheClassTree()
        {
            // Is walks up the type tree: a child is its parent, and a type is itself. A parent is
            // not its child, and ArrayOfPMI does not count as an Object.
            Assert.True(DataType.Text.Is(DataType.String));
            Assert.True(DataType.ViewImage.Is(DataType.Object));
            Assert.True(DataType.String.Is(DataType.String));
            Assert.False(DataType.String.Is(DataType.Text));
            Assert.False(DataType.ArrayOfPMI.Is(DataType.Object));
        }

        /// <summary>
        /// Builds an action named act; Arg defaults to DataType.Any with no fixed value.
        /// </summary>
        private static WidgetAction Action(params WidgetActionArg[] args) => new WidgetAction { Name = "act", Args = args };

        private static WidgetActionArg Arg(string name, InputType input, DataType type = DataType.Any, string fixedValue = null) =>
            new WidgetActionArg { Name = name, InputType = input, ValueType = type, FixedValue = fixedValue };

        [Fact]
        public void WidgetAction_IsConnectableToServiceAndEvents()
        {
            // Event cases: one String FromEvent argument accepts a Text event but not an Object
            // event. A Fixed argument takes nothing from the event and connects. Two FromEvent
            // arguments do not connect to a single-argument event, and a null event never
            // connects.
            var textEvent = new WidgetEvent { EventArg = new WidgetEventArg { Type = DataType.Text } };
            var oneString = Action(Arg("a", InputType.FromEvent, DataType.String));

            Assert.True(oneString.IsConnectable(textEvent));
            Assert.False(oneString.IsConnectable(new WidgetEvent { EventArg = new WidgetEventArg { Type = DataType.Object } }));
            Assert.True(Action(Arg("f", InputType.Fixed)).IsConnectable(textEvent));
            Assert.False(Action(Arg("a", InputType.FromEvent), Arg("b", InputType.FromEvent)).IsConnectable(textEvent));
            Assert.False(oneString.IsConnectable((WidgetEvent)null));

            // Service cases: openURL accepts the one-String action, while printViews and a null
            // service do not.
            Assert.True(oneString.IsConnectable(TriggerAction.GetService("openURL")));
            Assert.False(oneString.IsConnectable(TriggerAction.GetService("printViews")));
            Assert.False(oneString.IsConnectable((ServiceInfo)null));
        }

        [Fact]
        public void WidgetEventAndAction_PutTriggerInputAndListenerOnTheHandler()
        {
            var source = NewWidget(WidgetType.BoMTableWidget);
            var target = NewWidget(WidgetType.Model3d);
            var handler = new AtHandler();
            // The event carries the PersistId taken from the source's selectedRow property under
            // the key persistId.
            var widgetEvent = new WidgetEvent { Name = "rowSelected", EventArg = new WidgetEventArg { Type = DataType.PersistId, Property = "selectedRow", ObjectKey = "persistId" } };

            // The same event both triggers the handler and supplies its input from the source
            // widget, and the action writes a listener aimed at the target.
            widgetEvent.SetTrigger(handler, source);
            widgetEvent.SetInput(handler, source);
            Action(Arg("a", InputType.FromEvent), Arg("f", InputType.Fixed, fixedValue: "x"), Arg("b", InputType.FromEvent), Arg("u", InputType.User)).SetListener(handler, target);

            Assert.Equal((source.Id, "rowSelected"), (handler.Triggers.Single().WidgetId, handler.Triggers.Single().Event));
            Assert.Equal(("selectedRow", "persistId"), (handler.Inputs.Single().Property, handler.Inputs.Single().ObjectKey));
            var listener = handler.Listeners.Single();
            Assert.Equal(target.Id, listener.WidgetId);
            // Arguments keep their declared order. FromEvent arguments get "$output[n]", where n
            // counts only FromEvent arguments: a is 0 and b is 1 even though f lies between them.
            // Fixed arguments get their FixedValue, and User arguments get null.
            Assert.Equal(new Dictionary<string, object> { ["a"] = "$output[0]", ["f"] = "x", ["b"] = "$output[1]", ["u"] = null }, listener.Arguments);
        }

        [Fact]
        public void Interaction_PublishesPropertyTypeDataSourceChangesAndDeletions()
        {
            var seen = new List<object>();
            // Messages are collected only while the subscription lives; leaving the using block
            // detaches seen.Add from the static stream.
            using (AtFormula.AtFormula.Interaction.Subscribe(seen.Add))
            {
                var widget = NewWidget(WidgetType.BoMTableWidget);
                var dataSource = Formula.Metadata.AddDataSource();
                dataSource.Id = "bom";
                widget.Option.DataSource = dataSource;
                widget.PlaceholderName = "Field";
                Formula.Layout.DeleteWidget(widget);

                // Contains is used rather than an exact sequence, so other messages raised by
                // these edits do not fail the test. The first data source assignment reports a
                // null previous source.
                Assert.Contains(seen.OfType<TypeChanged>(), x => x.Item == widget);
                Assert.Contains(seen.OfType<DataSourceChanged>(), x => x.DataSource == dataSource && x.DataSourcePrev == null);
                Assert.Contains(seen.OfType<PropertyChanged>(), x => x.Item == widget && x.PropertyName == nameof(AtWidget.PlaceholderName));
                Assert.Contains(seen.OfType<Deleted>(), x => x.Item == widget);
            }
        }
    }
}
