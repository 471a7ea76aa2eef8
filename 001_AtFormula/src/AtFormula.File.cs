/*
 * Saves the whole formula to one JSON file and rebuilds it from that file. Save writes data
 * sources, layers, widgets and trigger actions as JSON. Plain settable properties go through Flat,
 * and links between objects are written as ids, a service name or column indexes. Load parses the
 * file and clears the current handlers, widgets, layers and data sources. It then rebuilds them in
 * an order where every id it looks up already exists: data sources, layers, widgets, widget
 * targets, then trigger actions. Apply copies saved values onto existing instances, and
 * LoadingFormula stays true for the whole rebuild.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace AtFormula
{
    /// <summary>
    /// フォーミュラファイル（JSON）の保存と読込
    /// </summary>
    public partial class AtFormula
    {
        /// <summary>
        /// StringEnumConverter makes Flat write enum properties as their names and lets
        /// PopulateObject read those names back.
        /// </summary>
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { Converters = { new StringEnumConverter() } };
        /// <summary>
        /// Built from the same settings, so ToObject calls in Load convert enum names the same way
        /// as Apply does.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.Create(_settings);

        /// <summary>
        /// フォーミュラ全体をファイルに保存する。
        /// </summary>
        public void Save(string path)
        {
            // Each key here is read back by the matching section of Load. Widgets are referred to
            // by Id. A TargetWidget that is not an AtWidget is written as null. Columns are
            // written as positions in AllColumns, for example the second column becomes 1.
            var json = new JObject
            {
                ["dataSources"] = new JArray(Metadata.DataSources.Select(Flat)),
                ["layers"] = new JArray(Layout.Layers.Select(Flat)),
                ["widgets"] = new JArray(Layout.Widgets.Select(SaveWidget)),
                ["triggerActions"] = new JArray(Relation.TriggerActions.Select(x => new JObject
                {
                    ["properties"] = Flat(x),
                    ["triggerWidget"] = x.TriggerWidget?.Id,
                    ["targetWidget"] = (x.TargetWidget as AtWidget)?.Id,
                    ["service"] = x.Service?.Name,
                    ["viewCarouselWidget"] = x.ViewCarouselWidget?.Id,
                    ["model3dWidget"] = x.Model3dWidget?.Id,
                    ["filterColumns"] = x.FilterColumns == null ? null : new JArray(x.FilterColumns.Select(y => x.AllColumns.IndexOf(y))),
                    ["singleColumn"] = x.SingleColumn == null ? null : (int?)x.AllColumns.IndexOf(x.SingleColumn),
                })),
            };
            // JToken.ToString writes indented JSON with the keys in the order built above, so
            // saving the same formula twice gives identical text.
            File.WriteAllText(path, json.ToString());
        }

        /// <summary>
        /// The widget's data model, filters, options and table columns are written next to the
        /// widget itself. Flat keeps only primitive, enum and string properties, so the filter
        /// strings and column list need their own keys.
        /// </summary>
        private static JObject SaveWidget(AtWidget widget)
        {
            // Looked up once and reused for the dataModel, dataSource, filters and options keys.
            var dataModel = widget.ReferDataModel();
            return new JObject
            {
                ["id"] = widget.Id,
                ["placeholderName"] = widget.PlaceholderName,
                ["displayType"] = widget.DisplayType?.ToString(),
                ["byTriggerAction"] = widget.ByTriggerAction,
                ["layer"] = widget.Layer.Id,
                ["dataModel"] = Flat(dataModel),
                ["dataSource"] = dataModel.DataSourceId,
                ["filters"] = new JArray(dataModel.Filters.Select(x => new JObject { ["properties"] = Flat(x), ["filterStrings"] = new JArray(x.FilterStrings) })),
                ["options"] = Flat(dataModel.Options),
                ["option"] = Flat(widget.Option),
                ["appearance"] = Flat(widget.Appearance),
                ["table"] = widget.Option is ITableWidgetOption table ? new JArray(table.Columns.Select(Flat)) : null,
                ["tableContents"] = Flat(widget.TableContents),
                ["textContents"] = Flat(widget.TextContents),
                ["viewSelectorContents"] = Flat(widget.ViewSelectorContents),
                ["cvStubContents"] = Flat(widget.CvStubContents),
                ["buttonContents"] = Flat(widget.ButtonContents),
                ["listContents"] = Flat(widget.ListContents),
                ["model3dContents"] = Flat(widget.Model3dContents),
                ["targetWidget"] = (widget.TableContents?.TargetWidget ?? widget.ViewSelectorContents?.TargetWidget ?? widget.ListContents?.TargetWidget)?.Id,
            };
        }

        /// <summary>
        /// ファイルからフォーミュラを読み込む。ビューモデルが監視する同じフォーミュラの中身を入れ替える。
        /// </summary>
        public void Load(string path)
        {
            // Parsing happens before anything is cleared, so a malformed file throws while the
            // current formula is still intact.
            var json = JObject.Parse(File.ReadAllText(path));
            // Other code can check this flag during the rebuild. The finally block clears it even
            // when loading throws partway.
            LoadingFormula = true;
            try
            {
                // Each collection is copied with ToList first, so disposing or deleting an item
                // cannot change the sequence being enumerated. Items are cleared in the reverse of
                // the order they are rebuilt.
                foreach (var handler in Relation.Handlers.ToList()) handler.Dispose();
                foreach (var widget in Layout.Widgets.ToList()) Layout.DeleteWidget(widget);
                foreach (var layer in Layout.Layers.ToList()) layer.Delete(true);
                foreach (var dataSource in Metadata.DataSources.ToList()) Metadata.DeleteDataSource(dataSource);

                // Data sources come first because LoadWidget finds each widget's data source by
                // Id.
                foreach (JObject item in json["dataSources"])
                {
                    Apply(item, Metadata.AddDataSource());
                }
                // Each layer is created from its Id, Name and Type only. Type goes through
                // _serializer so the saved enum name converts back.
                var layers = json["layers"].Select(x => new AtLayer((string)x["Id"], (string)x["Name"], x["Type"].ToObject<LayerType>(_serializer))).ToList();
                layers.ForEach(Layout.Layers.Add);
                // Index i pairs the i-th saved layer with the i-th created layer; both lists keep
                // file order.
                for (var i = 0; i < layers.Count; i++)
                {
                    Apply(json["layers"][i], layers[i]); // グループは全レイヤーを作ってから設定する
                }

                // ToList forces every widget to be created and added before targets are resolved,
                // because a target may appear later in the list than the widget pointing to it.
                var widgets = json["widgets"].Select(LoadWidget).ToList();
                foreach (var (widget, item) in widgets.Zip(json["widgets"], (w, i) => (w, i)))
                {
                    // A null id gives null. An id that matches no widget makes First throw.
                    var target = FindWidget((string)item["targetWidget"]);
                    // The target is set only when the saved contents and the widget's contents
                    // object are both non-null, because Apply skips its callback otherwise.
                    Apply(item["tableContents"], widget.TableContents, x => x.TargetWidget = target);
                    Apply(item["viewSelectorContents"], widget.ViewSelectorContents, x => x.TargetWidget = target);
                    Apply(item["listContents"], widget.ListContents, x => x.TargetWidget = target);
                }

                // Trigger actions are restored last because they refer to widgets that must
                // already exist.
                foreach (var item in json["triggerActions"])
                {
                    var triggerAction = Relation.AddTriggerAction();
                    triggerAction.TriggerWidget = FindWidget((string)item["triggerWidget"]);
                    triggerAction.TargetWidget = FindWidget((string)item["targetWidget"]);
                    triggerAction.Service = item["service"].Type == JTokenType.Null ? null : TriggerAction.GetService((string)item["service"]);
                    triggerAction.ViewCarouselWidget = FindWidget((string)item["viewCarouselWidget"]);
                    triggerAction.Model3dWidget = FindWidget((string)item["model3dWidget"]);
                    Apply(item["properties"], triggerAction);
                    // The saved indexes are resolved against AllColumns after the widgets and
                    // properties are set. AllColumns must therefore list columns in the same order
                    // as at save time: saved [2,0] gives AllColumns[2] and AllColumns[0].
                    triggerAction.FilterColumns = item["filterColumns"].Type == JTokenType.Null ? null : item["filterColumns"].Select(x => triggerAction.AllColumns[(int)x]).ToList();
                    triggerAction.SingleColumn = item["singleColumn"].Type == JTokenType.Null ? null : triggerAction.AllColumns[(int)item["singleColumn"]];
                }
            }
            finally
            {
                LoadingFormula = false;
            }
            // This is reached only when loading did not throw, and LoadingFormula is already false
            // when subscribers see Loaded.
            Publish(new Interactions.Loaded());
        }

        /// <summary>
        /// Recreates one widget with its saved id and data model id. A data source id that matches
        /// nothing leaves DataSource null.
        /// </summary>
        private AtWidget LoadWidget(JToken item)
        {
            var dataModel = new AtDataModel.DataModel((string)item["dataModel"]["Id"]);
            dataModel.DataSource = Metadata.DataSources.FirstOrDefault(x => x.Id == (string)item["dataSource"]);
            var widget = new AtWidget((string)item["id"], dataModel.Id)
            {
                PlaceholderName = (string)item["placeholderName"],
                ByTriggerAction = (bool)item["byTriggerAction"],
                Layer = AtLayer.FindById((string)item["layer"]),
            };
            // フィルタはオプション（PMIの種類の絞り込み）より先に戻す
            foreach (var filterItem in item["filters"])
            {
                // Filter strings are added separately because Flat did not write them into
                // properties.
                var filter = new AtDataModel.Filter(null);
                Apply(filterItem["properties"], filter);
                filterItem["filterStrings"].Select(x => (string)x).ToList().ForEach(filter.FilterStrings.Add);
                dataModel.Filters.Add(filter);
            }
            // The widget is added to the layout before its display type and settings are applied.
            Layout.Widgets.Add(widget);
            // A null token gives a null DisplayType; otherwise the saved enum name is converted.
            widget.DisplayType = item["displayType"].ToObject<WidgetType?>(_serializer);
            Apply(item["dataModel"], dataModel);
            Apply(item["options"], dataModel.Options);
            Apply(item["option"], widget.Option);
            Apply(item["appearance"], widget.Appearance);
            Apply(item["textContents"], widget.TextContents);
            Apply(item["cvStubContents"], widget.CvStubContents);
            Apply(item["buttonContents"], widget.ButtonContents);
            Apply(item["model3dContents"], widget.Model3dContents);
            // All existing columns are deleted, then one column is added per saved entry and
            // filled in. For example, two saved entries lead to two AddColumn calls, each
            // populating Columns.Last().
            if (widget.Option is ITableWidgetOption table)
            {
                table.Columns.ToList().ForEach(table.DeleteColumn);
                foreach (var column in item["table"])
                {
                    table.AddColumn();
                    Apply(column, table.Columns.Last());
                }
            }
            return widget;
        }

        /// <summary>
        /// Returns null for a null id; an unknown id throws from First.
        /// </summary>
        private AtWidget FindWidget(string id)
        {
            return id == null ? null : Layout.Widgets.First(x => x.Id == id);
        }

        /// <summary>
        /// 値（文字列、数値、列挙値）を持つ設定可能なプロパティ
        /// </summary>
        private static JObject Flat(object item)
        {
            // A null object becomes JSON null, which Apply later skips.
            if (item == null)
            {
                return null;
            }
            var json = new JObject();
            // Only public instance properties with a public setter and no index parameters are
            // considered.
            foreach (var property in item.GetType().GetProperties().Where(x => x.GetSetMethod() != null && x.GetIndexParameters().Length == 0))
            {
                // Nullable types are unwrapped, so a double? counts as primitive while decimal or
                // object-typed properties are skipped.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    var value = property.GetValue(item);
                    // A null value is written as an explicit null, so the key still appears in the
                    // file.
                    json[property.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, _serializer);
                }
            }
            return json;
        }

        /// <summary>
        /// Populates the existing instance rather than creating a new one, so references other code
        /// holds to it stay valid. Only properties present in the JSON are set, and the optional
        /// callback runs only after population.
        /// </summary>
        private static void Apply<T>(JToken json, T item, Action<T> then = null) where T : class
        {
            if (item == null || json == null || json.Type == JTokenType.Null)
            {
                return;
            }
            JsonConvert.PopulateObject(json.ToString(), item, _settings);
            then?.Invoke(item);
        }
    }
}
