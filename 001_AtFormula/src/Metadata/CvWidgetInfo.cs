/*
 * Declares the widget descriptors for the Cv family. Each subclass only passes its JSON resource
 * name to CvWidgetInfo, whose base constructor loads that embedded file to fill the type, data
 * model and event settings. CvWidgetInfo's only addition over WidgetInfo is a non-null default
 * appearance built from the current layout, so every widget declared here starts with a style,
 * unlike the plain text or image widgets.
 */
namespace AtFormula.Metadata
{
    /// <summary>
    /// CV独自ウィジェット情報
    /// </summary>
    public class CvWidgetInfo : WidgetInfo
    {
        /// <summary>
        /// The resource is a bare file name such as "CvDiffSummaries.json". The base constructor
        /// prefixes the embedded resource namespace, so a name with no matching embedded file fails
        /// as soon as the stream is read.
        /// </summary>
        public CvWidgetInfo(string resource) : base(resource)
        {

        }

        /// <summary>
        /// デフォルトの外観情報を作成する。
        /// </summary>
        /// <remarks>
        /// デフォルトなし(STL等)はnullを返却する。
        /// </remarks>
        /// <returns>デフォルト外観情報。</returns>
        public override AtAppearance CreateDefaultAppearance()
        {
            // AtFormula.Instance must be set when this runs. Each call creates a fresh appearance,
            // so changing one widget's result does not touch another widget's default.
            return new AtAppearance(AtFormula.Instance.Layout);
        }
    }

    #region 差分系ウィジェット
    /// <summary>
    /// 差分一覧ウィジェット情報
    /// </summary>
    public class CvDiffSummariesInfo : CvWidgetInfo
    {
        public CvDiffSummariesInfo() : base("CvDiffSummaries.json")
        {
        }
    }

    /// <summary>
    /// 差分詳細一覧ウィジェット情報
    /// </summary>
    public class CvDetailListInfo : CvWidgetInfo
    {
        public CvDetailListInfo() : base("CvDetailList.json")
        {
        }
    }

    /// <summary>
    /// 構成木ウィジェット情報
    /// </summary>
    public class CvAssemblyTreeInfo : CvWidgetInfo
    {
        public CvAssemblyTreeInfo() : base("CvAssemblyTree.json")
        {

        }
    }

    /// <summary>
    /// プロパティテーブルウィジェット情報
    /// </summary>
    public class CvPropertyTableInfo : CvWidgetInfo
    {
        public CvPropertyTableInfo() : base("CvPropertyTable.json")
        {
        }
    }

    /// <summary>
    /// 3Dビューウィジェット情報
    /// </summary>
    public class Cv3DViewInfo : CvWidgetInfo
    {
        public Cv3DViewInfo() : base("Cv3DView.json")
        {

        }
    }

    /// <summary>
    /// カラーバーウィジェット情報
    /// </summary>
    public class CvColorBarInfo : CvWidgetInfo
    {
        public CvColorBarInfo() : base("CvColorBar.json")
        {

        }
    }
    #endregion

    #region 結果系ウィジェット
    /// <summary>
    /// 構成要素内訳ウィジェット情報
    /// </summary>
    public class CvComponentSummaryInfo : CvWidgetInfo
    {
        public CvComponentSummaryInfo() : base("CvComponentSummary.json")
        {
        }
    }

    /// <summary>
    /// 種類内訳ウィジェット情報
    /// </summary>
    public class CvTypeSummaryInfo : CvWidgetInfo
    {
        public CvTypeSummaryInfo() : base("CvTypeSummary.json")
        {
        }
    }

    /// <summary>
    /// CAD情報取得結果ウィジェット情報
    /// </summary>
    public class CvCadInfoInfo : CvWidgetInfo
    {
        public CvCadInfoInfo() : base("CvCadInfo.json")
        {
        }
    }

    #endregion

    #region ステップ系ウィジェット
    /// <summary>
    /// 実行プロパティウィジェット情報
    /// </summary>
    public class CvExecPropertyInfo : CvWidgetInfo
    {
        public CvExecPropertyInfo() : base("CvExecProperty.json")
        {
        }
    }

    /// <summary>
    /// 照合設定ウィジェット情報
    /// </summary>
    public class CvValidationSettingInfo : CvWidgetInfo
    {
        public CvValidationSettingInfo() : base("CvValidationSetting.json")
        {
        }
    }
    #endregion
}
