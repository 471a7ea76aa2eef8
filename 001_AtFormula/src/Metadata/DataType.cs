/*
 * Declares the kinds of data that flow between widgets and how an action argument gets its value.
 * TriggerAction, for example, gives the openURL service a single String output and printViews no
 * output at all.
 */
namespace AtFormula.Metadata
{
    /// <summary>
    /// データ（データモデル、イベント引数、アクション引数）の種類
    /// </summary>
    /// <remarks>
    /// 型の包含関係はValueTypeCompatibilityCheckerが定める。
    /// </remarks>
    public enum DataType
    {
        Any,
        String,
        Model3D,
        Text,
        MultiLineText,
        PersistId,
        Object,
        PMIObject,
        ModelViewObject,
        PrimitiveValueObject,
        ObjectOfUserAttrs,
        Array,
        ArrayOfObject,
        ArrayOfPrimitiveValueObject,
        ArrayOfComponentProperty,
        ArrayOfModelView,
        ArrayOfPMI,
        ArrayOfPMIText,
        Image,
        ViewImage,
        StaticImage,
    }

    /// <summary>
    /// アクション引数の入力方法
    /// </summary>
    public enum InputType
    {
        /// <summary>
        /// トリガーのイベントから受け取る
        /// </summary>
        FromEvent,

        /// <summary>
        /// 固定値（FixedValue）
        /// </summary>
        Fixed,

        /// <summary>
        /// ユーザーが入力する
        /// </summary>
        User,
    }
}
