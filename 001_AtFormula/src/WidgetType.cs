namespace AtFormula
{
    /// <summary>
    /// ウィジェットの表示上の種類
    /// </summary>
    /// <remarks>
    /// 種類一覧に表示される順に並べる。別名は末尾で宣言する（一覧には値毎に1つだけ現れる）。
    /// </remarks>
    public enum WidgetType
    {
        /// <summary>
        /// 未設定（UIの既定値。ウィジェット情報なし）
        /// </summary>
        Chart,

        /// <summary>
        /// BoM表
        /// </summary>
        Table,

        /// <summary>
        /// PMI表
        /// </summary>
        PMITableWidget,

        /// <summary>
        /// CSV表
        /// </summary>
        CSVTableWidget,

        /// <summary>
        /// ユーザー属性表
        /// </summary>
        UserAttributesTableWidget,

        /// <summary>
        /// ビューカルーセル
        /// </summary>
        CarouselWidget,

        /// <summary>
        /// ビューセレクター
        /// </summary>
        ViewSelectorWidget,

        /// <summary>
        /// 注記一覧
        /// </summary>
        NotesListWidget,

        /// <summary>
        /// 初期値テキスト
        /// </summary>
        InitialText,

        /// <summary>
        /// 静的テキスト
        /// </summary>
        PlainText,

        /// <summary>
        /// 動的テキスト：モデル属性テキスト
        /// </summary>
        ModelAttributeText,

        /// <summary>
        /// 動的テキスト：リアクティブテキスト
        /// </summary>
        ReactiveText,

        /// <summary>
        /// テキストフィルター
        /// </summary>
        TextFilterWidget,

        /// <summary>
        /// 初期値画像
        /// </summary>
        InitialImage,

        /// <summary>
        /// 動的画像
        /// </summary>
        ViewImage,

        /// <summary>
        /// 静的画像
        /// </summary>
        StaticImage,

        /// <summary>
        /// 3Dビュー
        /// </summary>
        Model3d,

        /// <summary>
        /// ボタン
        /// </summary>
        ButtonWidget,

        /// <summary>
        /// Webビュー（文書のサービスopenURLのトリガー。ウィジェット情報なし）
        /// </summary>
        WebView,

        /// <summary>
        /// CV：差分一覧
        /// </summary>
        CvBar,

        /// <summary>
        /// CV：差分詳細一覧
        /// </summary>
        CvGauge,

        /// <summary>
        /// CV：構成木
        /// </summary>
        CvHist,

        /// <summary>
        /// CV：プロパティテーブル
        /// </summary>
        CvImage,

        /// <summary>
        /// CV：3Dビュー
        /// </summary>
        CvJungle,

        /// <summary>
        /// CV：カラーバー
        /// </summary>
        CvLamp,

        /// <summary>
        /// CV：構成要素内訳
        /// </summary>
        CvLine,

        /// <summary>
        /// CV：種類内訳
        /// </summary>
        CvPie,

        /// <summary>
        /// CV：CAD情報取得結果
        /// </summary>
        CvScatter,

        /// <summary>
        /// CV：実行プロパティ
        /// </summary>
        CvSpectrum,

        /// <summary>
        /// CV：照合設定
        /// </summary>
        CvTable,

        // 以下は別名
        BoMTableWidget = Table,
        RangeF = CvBar,
        TimeF = CvGauge,
        AtmSwitchingCapability = CvHist,
        XC = CvImage,
        PC = CvJungle,
        Orcad = CvLamp,
        L1CapabilityTable = CvLine,
        OSCOverallResolutionCurve = CvPie,
        P2ConnectedLinkCapabilityTable = CvScatter,
        P2LinkCapabilityTable = CvSpectrum,
        SD = CvTable,
    }

    /// <summary>
    /// ウィジェットの種類
    /// </summary>
    /// <remarks>
    /// 複数の表示上の種類が1つのウィジェットの種類を共有し、データモデルの種類で区別される。
    /// 別名は末尾で宣言する。
    /// </remarks>
    public enum ActualWidgetType
    {
        /// <summary>
        /// 表（BoM、PMI、CSV、ユーザー属性）
        /// </summary>
        Table,

        /// <summary>
        /// ビューカルーセル
        /// </summary>
        Carousel,

        /// <summary>
        /// ビューセレクター
        /// </summary>
        ViewSelector,

        /// <summary>
        /// 一覧（注記一覧）
        /// </summary>
        List,

        /// <summary>
        /// テキスト
        /// </summary>
        Text,

        /// <summary>
        /// テキストフィルター
        /// </summary>
        TextFilter,

        /// <summary>
        /// 画像
        /// </summary>
        Image,

        /// <summary>
        /// 3Dビュー
        /// </summary>
        Atten3dView,

        /// <summary>
        /// ボタン
        /// </summary>
        Button,

        /// <summary>
        /// CV：差分一覧
        /// </summary>
        CvBar,

        /// <summary>
        /// CV：差分詳細一覧
        /// </summary>
        CvGauge,

        /// <summary>
        /// CV：構成木
        /// </summary>
        CvHist,

        /// <summary>
        /// CV：プロパティテーブル
        /// </summary>
        CvImage,

        /// <summary>
        /// CV：3Dビュー
        /// </summary>
        CvJungle,

        /// <summary>
        /// CV：カラーバー
        /// </summary>
        CvLamp,

        /// <summary>
        /// CV：構成要素内訳
        /// </summary>
        CvLine,

        /// <summary>
        /// CV：種類内訳
        /// </summary>
        CvPie,

        /// <summary>
        /// CV：CAD情報取得結果
        /// </summary>
        CvScatter,

        /// <summary>
        /// CV：実行プロパティ
        /// </summary>
        CvSpectrum,

        /// <summary>
        /// CV：照合設定
        /// </summary>
        CvTable,

        // 以下は別名
        _3DView = Atten3dView,
    }

    /// <summary>
    /// データソースの種類
    /// </summary>
    /// <remarks>
    /// 別名は末尾で宣言する。
    /// </remarks>
    public enum DataSourceType
    {
        /// <summary>
        /// ENFファイル（3Dモデル）
        /// </summary>
        ENF,

        /// <summary>
        /// CSVファイル
        /// </summary>
        CSV,

        /// <summary>
        /// 画像ファイル
        /// </summary>
        Image,

        /// <summary>
        /// CV（差分比較）結果
        /// </summary>
        CvResult,

        /// <summary>
        /// その他（添付ファイルとしてのみ使用可能）
        /// </summary>
        Others,

        // 以下は別名
        DQM = CvResult,
    }
}
