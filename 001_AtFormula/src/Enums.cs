/*
 * Declares the enumerations shared by widget options and trigger/actions. For most of them the
 * member name, not its numeric value, is what gets stored or used as a key. Renaming a member
 * therefore changes saved filter strings and object keys. PMIPropertyKey names also decide, by
 * their prefix, which PMI types a property applies to.
 */
namespace AtFormula
{
    /// <summary>
    /// フィルター条件（Filter.FilterTypeには名前が入る）
    /// </summary>
    public enum FilterListType
    {
        /// <summary>
        /// 一致する
        /// </summary>
        Equal,

        /// <summary>
        /// 一致しない
        /// </summary>
        NotEqual,

        /// <summary>
        /// 含む
        /// </summary>
        Contains,

        /// <summary>
        /// 含まない
        /// </summary>
        NotContains,

        /// <summary>
        /// 前方一致
        /// </summary>
        StartsWith,

        /// <summary>
        /// 後方一致
        /// </summary>
        EndsWith,
    }

    /// <summary>
    /// PMIの種類（PMIフィルターのFilterStringsには名前が入る）
    /// </summary>
    public enum PMIType
    {
        /// <summary>
        /// PMIFilterOption turns each stored filter string back into a member with Enum.Parse, so a
        /// renamed member makes previously saved selections fail to parse. A new default filter
        /// lists the members in this declaration order.
        /// </summary>
        Note,
        Dimension,
        Datum,
        DatumTarget,
        GDT,
        Roughness,
        BoC,
        LineWeld,
        SpotWeld,
        Locator,
        Other,
        Table,
    }

    /// <summary>
    /// PMI表のプロパティキー（名前がオブジェクトキーになる）
    /// </summary>
    public enum PMIPropertyKey
    {
        /// <summary>
        /// PMIFilterOption.TypesHaving finds the PMI types that carry each key by checking name
        /// prefixes. Keys that match none of its prefixes, such as this one, PMIViewName,
        /// PMIVisualName, PMIVisualValue, PMIText and PMIWITryIt, count as present on every PMI
        /// type.
        /// </summary>
        PMIAroundFlag,
        /// <summary>
        /// The PMIDatum prefix maps this key to both Datum and DatumTarget.
        /// </summary>
        PMIDatumLabelValue,
        /// <summary>
        /// Keys starting with PMIGeomTol, PMIPrimary, PMISecondary, PMITertiary, PMIModifier or
        /// PMIProjected map to GDT only.
        /// </summary>
        PMIGeomTolCharacteristicValue1,
        PMIGeomTolCharacteristicValue2,
        PMIGeomTolCharacteristicValue3,
        PMIModifierType1,
        PMIModifierType2,
        PMIPrimaryCompoundModifierType1,
        PMIPrimaryCompoundModifierType2,
        /// <summary>
        /// The PMIPrimary prefix is tested before PMIDatum, so this datum letter belongs to GDT and
        /// not to Datum.
        /// </summary>
        PMIPrimaryDatumLetterValue1,
        PMIPrimaryDatumLetterValue2,
        PMIPrimaryDatumLetterValue3,
        PMIPrimaryModifierType1,
        PMIPrimaryModifierType2,
        PMIProjectedValue1,
        PMIProjectedValue2,
        PMIProjectedValue3,
        PMISecondaryCompoundModifierType1,
        PMISecondaryCompoundModifierType2,
        PMISecondaryDatumLetterValue1,
        PMISecondaryDatumLetterValue2,
        PMISecondaryDatumLetterValue3,
        PMISecondaryModifierType1,
        PMISecondaryModifierType2,
        PMITertiaryCompoundModifierType1,
        PMITertiaryCompoundModifierType2,
        PMITertiaryDatumLetterValue1,
        PMITertiaryDatumLetterValue2,
        PMITertiaryDatumLetterValue3,
        PMITertiaryModifierType1,
        PMITertiaryModifierType2,
        PMIViewName,
        PMIVisualName,
        PMIVisualValue,
        PMIText,
        /// <summary>
        /// The PMITolerance prefix also covers the ToleranceClass keys below; like PMIValue and
        /// PMIUnit keys, they map to Dimension only.
        /// </summary>
        PMIToleranceValue1,
        PMIToleranceValue2,
        PMIToleranceValue3,
        PMIToleranceClassValue1,
        PMIToleranceClassValue2,
        /// <summary>
        /// Its name gives PMIFilterOption.TypeObjectKey, the object key that the PMI type filter
        /// filters on. It matches no type prefix, so it stays applicable to every selection.
        /// </summary>
        PMIType,
        PMIUnitSystemValue1,
        PMIUnitSystemValue2,
        PMIValue1,
        PMIValue2,
        PMIWITryIt,
        /// <summary>
        /// PMIWeldAnnotation keys are grouped with the Wpo keys under LineWeld.
        /// </summary>
        PMIWeldAnnotationLowerString,
        PMIWeldAnnotationUpperString,
        PMIWeldAnnotationWopPrefixValue1,
        PMIWeldAnnotationWopPrefixValue2,
        PMIWeldAnnotationWopPrefixValue3,
        PMIWeldAnnotationWopSuffixValue1,
        PMIWeldAnnotationWopSuffixValue2,
        PMIWeldAnnotationWopSuffixValue3,
        /// <summary>
        /// The Wpo prefix maps these keys to LineWeld.
        /// </summary>
        WpoFieldSymbol,
        WpoFlag,
        WpoSpecialDirective,
        WpoStaggeredFlag,
        WpoTestMethodAttribute,
        WpoWLGAngle,
        WpoWLGLongitudinalSize,
        WpoWLGRootRadius,
        WpoWLGRootSpacing,
        WpoWLGStaggeredSize,
        WpoWLGSurfaceCondition,
        WpoWLGSurfaceFinishValues,
        WpoWLGTotalSize,
        WpoWLGWeldSize,
        WpoWLGWeldType,
        WpoWUPAngle,
        WpoWUPLongitudinalSize,
        WpoWUPRootRadius,
        WpoWUPRootSpacing,
        WpoWUPStaggeredSize,
        WpoWUPSurfaceCondition,
        WpoWUPSurfaceFinishValues,
        WpoWUPTotalSize,
        WpoWUPWeldSize,
        WpoWUPWeldType,
        /// <summary>
        /// The Wri prefix maps these keys to Locator.
        /// </summary>
        WriCoordinatedEntity,
        WriLocatorNote,
        WriLocatorPartNumber,
        WriLocatorRefFlag,
        WriLocatorSymbolType,
        WriLocatorType,
        /// <summary>
        /// The Wro prefix maps these keys to SpotWeld.
        /// </summary>
        WroCriticalAttribute,
        WroDiameter,
        WroGeometryFlag,
        WroGroupID,
        WroInspectionFlagAttribute,
        WroJointID,
        WroLifeCycleStandardAttribute,
        WroManufacturingCode,
        WroProcess,
        WroShapeType,
        WroType,
        WroUserField5,
        WroUserField6,
        WroUserField7,
        WroUserField8,
        WroUserField9,
        WroUserField10,
        /// <summary>
        /// ApplicablePropertyKeys always leaves this key out, whatever types are selected.
        /// </summary>
        Attributes,
    }

    /// <summary>
    /// BoM表のプロパティキー（名前がオブジェクトキーになる）
    /// </summary>
    public enum BoMPropertyKey
    {
        /// <summary>
        /// Member names become object keys, so renaming a member changes the key that a table
        /// column refers to.
        /// </summary>
        PartName,
        PartNumber,
        PartRevision,
        PartQuantity,
        PartIdentifier,
        PartMaterial,
        PartChangeHistory,
        PartDescription,
        PartComment,
        PartDefinition,
        PartVersion,
        PartSource,
        PartLayer,
        PartDensity,
        PartMass,
        PartVolume,
        PartSurfaceArea,
    }

    /// <summary>
    /// 注記一覧のプロパティキー（名前がオブジェクトキーになる）
    /// </summary>
    public enum NotesListPropertyKey
    {
        /// <summary>
        /// Only one key exists, so a notes list always addresses its text under this single name.
        /// </summary>
        Text,
    }

    /// <summary>
    /// ビューカルーセルのプロパティキー（名前がオブジェクトキーになる）
    /// </summary>
    public enum ViewCarouselPropertyKey
    {
        Name,
    }

    /// <summary>
    /// ビューセレクターのプロパティキー（名前がオブジェクトキーになる）
    /// </summary>
    public enum ViewSelectorPropertyKey
    {
        Name,
    }

    /// <summary>
    /// ユーザー属性表の見出しキー（名前がオブジェクトキーになる）
    /// </summary>
    public enum UserAttributeHeaderKey
    {
        /// <summary>
        /// The two names become the object keys of the key column and the value column.
        /// </summary>
        Key,
        Value,
    }

    /// <summary>
    /// モデル属性テキストのシステムプロパティキー（名前がプロパティキーになる）
    /// </summary>
    public enum SystemPropertyKeys
    {
        /// <summary>
        /// Member names are used as property keys; ModelAttributeTextOption keeps its chosen system
        /// key as a plain string, not as this enum.
        /// </summary>
        PartIdentifier,
        PartName,
        PartNumber,
        NativeFileName,
        NativeFileBaseName,
        NativeCadVersion,
        ExecutedCadVersion,
        PartChangeHistory,
        PartDescription,
        PartComment,
        Definition,
        Version,
        Revision,
        Source,
        Layer,
        NativeFileModifiedDate,
        NativeFileSize,
        PartMaterial,
        PartDensity,
        PartVolume,
        PartMass,
        PartSurfaceArea,
    }

    /// <summary>
    /// モデル属性テキストのプロパティの種類
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// 未設定
        /// </summary>
        None,

        /// <summary>
        /// システムプロパティ
        /// </summary>
        System,

        /// <summary>
        /// ユーザープロパティ
        /// </summary>
        User,
    }

    /// <summary>
    /// 3Dビューの初期ビューの指定方法
    /// </summary>
    public enum DefaultViewTypeOption
    {
        /// <summary>
        /// 既定のビュー
        /// </summary>
        Default,

        /// <summary>
        /// 名前で指定したビュー
        /// </summary>
        Named,
    }

    /// <summary>
    /// 印刷するビューの描画モード（PDFの3D描画モード）
    /// </summary>
    public enum RenderModeType
    {
        /// <summary>
        /// TriggerAction stores this as a nullable value, so "no mode chosen" is a separate state
        /// from every member here.
        /// </summary>
        Solid,
        SolidWireframe,
        Transparent,
        TransparentWireframe,
        BoundingBox,
        TransparentBoundingBox,
        TransparentBoundingBoxOutline,
        Wireframe,
        ShadedWireframe,
        HiddenWireframe,
        Vertices,
        ShadedVertices,
        Illustration,
        SolidOutline,
        ShadedIllustration,
    }

    /// <summary>
    /// トリガー/アクションの動作の種類
    /// </summary>
    public enum ServiceNameType
    {
        /// <summary>
        /// 他のウィジェットのアクション
        /// </summary>
        OpenOtherView,

        /// <summary>
        /// 文書のサービスprintViews
        /// </summary>
        PrintViews,

        /// <summary>
        /// 文書のサービスopenURL
        /// </summary>
        OpenURL,
    }

    /// <summary>
    /// テキストの大文字小文字の変換
    /// </summary>
    public enum TextCaseType
    {
        AsIs,
        CapitalizeEachWord,
        Lowercase,
        Uppercase,
        Sentence,
    }

    /// <summary>
    /// レイヤーの種類
    /// </summary>
    public enum LayerType
    {
        /// <summary>
        /// レイヤー
        /// </summary>
        LAYER,

        /// <summary>
        /// レイヤーグループ
        /// </summary>
        GROUP,
    }
}
