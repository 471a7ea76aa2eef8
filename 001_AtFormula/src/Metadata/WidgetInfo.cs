/*
 * Holds one widget kind's metadata, filled at construction from an embedded JSON file, and answers
 * whether a placed widget matches that kind. Subclasses pass a resource name, and the constructor
 * populates the public properties. IsCorrespond then compares a placed widget's type, and its data
 * model's type when one is set, against the loaded values. Default appearance and header
 * appearance are null here unless a subclass overrides them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AtFormula.Metadata
{
    /// <summary>
    /// ウィジェット情報
    /// </summary>
    public abstract class WidgetInfo
    {
        /// <summary>
        /// 表示上の種類
        /// </summary>
        public WidgetType DisplayType { get; set; }

        /// <summary>
        /// ウィジェットの種類
        /// </summary>
        public ActualWidgetType Type { get; set; }

        /// <summary>
        /// 許容するデータモデルの種類
        /// </summary>
        public DataType? DataModelType { get; set; }

        /// <summary>
        /// 許容するデータソースの種類
        /// </summary>
        /// <remarks>
        /// (初期値3なので)通常はこの設定は固定。
        /// アニメーション作成時にのみ変更する。
        /// </remarks>
        public IEnumerable<DataSourceType> DataSourceTypes { get; set; }

        /// <summary>
        /// このウィジェットで作成可能なイベントウィジェット情報の一覧
        /// </summary>
        public IEnumerable<WidgetEvent> Events { get; set; }

        /// <summary>
        /// このウィジェットで作成可能なアクションウィジェット情報の一覧
        /// </summary>
        public IEnumerable<WidgetAction> Actions { get; set; }

        public WidgetInfo(string resource)
        {
            // The full name is the namespace prefix plus the file name, so "BoMTable.json" becomes
            // "AtFormula.Metadata.Config.Widget.BoMTable.json". If no such resource exists, the
            // stream is null and the StreamReader constructor throws ArgumentNullException.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("AtFormula.Metadata.Config.Widget." + resource))
            using (var reader = new StreamReader(stream))
            {
                // Camel-case names map JSON keys such as dataModelType onto DataModelType.
                // Formatting only affects writing, so it has no effect on this read.
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    Formatting = Formatting.Indented
                };
                JsonConvert.PopulateObject(reader.ReadToEnd(), this, settings);
            }
        }

        /// <summary>
        /// 対応配置条件を満たしているか否か
        /// </summary>
        /// <param name="widget">配置済みウィジェット</param>
        /// <returns>対応していればtrue</returns>
        public bool IsCorrespond(AtWidget widget)
        {
            // AtWidgetがnullならfalseを返す
            if (widget == null)
            {
                return false;
            }

            // ウィジェット本体の判定
            var result = widget.Type == Type;

            // データモデル型が指定されている場合は更に次の条件を判定
            if (this.DataModelType != null)
            {
                var dataModel = AtFormula.Instance.Metadata.FindDataModelById(widget.DataModelId);

                // If no data model has the widget's id, dataModel is null and the comparison
                // becomes null against a set DataModelType. The result is then false, even when
                // the widget types match.
                result = result && dataModel?.Type == this.DataModelType;
            }

            return result;
        }

        /// <summary>
        /// デフォルトの外観情報を作成する。
        /// </summary>
        /// <remarks>
        /// デフォルトなし(STL等)はnullを返却する。
        /// </remarks>
        /// <returns>デフォルト外観情報。</returns>
        public virtual AtAppearance CreateDefaultAppearance()
        {
            return null;
        }

        /// <summary>
        /// デフォルトのヘッダー外観情報を作成する。
        /// </summary>
        /// <remarks>
        /// ヘッダー文字を持たない場合には、nullを返却する。
        /// </remarks>
        /// <returns>デフォルトのヘッダー外観情報。</returns>
        public virtual AtAppearance CreateDefaultHeaderAppearance()
        {
            return null;
        }
    }
}
