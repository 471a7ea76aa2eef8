using System;
using System.Collections.Generic;
using Elysium.SettingUtility;

namespace Elysium.SettingUtility
{
    // 旧インターフェイスを使用する場合のクラス
    public static class V1
    {
        /// <summary>
        ///     SettingUtilityCilをロード
        ///     DLLが存在するディレクトリが E3Seriesインストールディレクトリに
        ///     正しく設定されていない場合に使用する。（推奨されない）
        /// </summary>
        /// <returns>正常ロードで、Loadクラスのインスタンスを返す</returns>
        public static ISettingUtility Load()
        {
            // Equivalent to passing null or an empty directory, since LoadImpl falls back to
            // Loader.Directory either way. The loaded constructor receives a null product info.
            return Load(Loader.Directory, null);
        }

        /// <summary>
        ///      SettingUtilCilをロード
        /// </summary>
        /// <param name="directory">SettingUtilCil.DLLの存在するディレクトリ</param>
        /// <returns>正常ロードで、Loadクラスのインスタンスを返す</returns>
        public static ISettingUtility Load(string directory)
        {
            // The loaded constructor receives null for product info here, not an empty
            // ProductInfo.
            return Load(directory, null);
        }

        /// <summary>
        ///     SettingUtilCilをロード
        /// </summary>
        /// <param name="directory">SettingUtilCil.DLLの存在するディレクトリ</param>
        /// <param name="productInfo">会社名とSettingUtilが使われるソフトウエア</param>
        /// <returns>正常ロードで、Loadクラスのインスタンスを返す</returns>
        public static ISettingUtility Load(string directory, ProductInfo productInfo)
        {
            // The type name is looked up by reflection inside SettingUtilCil.dll, so renaming the
            // class on either side is not caught at compile time and Load simply returns null. A
            // missing file, a missing type, a constructor error and a type that does not implement
            // this ISettingUtility all end in null, so callers must check the result before use.
            return new LoadImpl<ISettingUtility>("Elysium.SettingUtility.SettingUtility").Load(directory, productInfo);
        }

        /// <summary>
        /// An instance built without setters still hands non-null values to the loaded constructor.
        /// </summary>
        public class ProductInfo : Common.IProductInfo
        {
            /// <summary>
            /// Defaults to an empty string rather than null.
            /// </summary>
            public string Company { get; set; } = string.Empty;
            /// <summary>
            /// Defaults to an empty string rather than null.
            /// </summary>
            public string Series { get; set; } = string.Empty;
        }

        /// <summary>
        /// The loaded type must implement this exact nested interface for the as-cast in LoadImpl
        /// to succeed. Changing a signature here without the matching change in SettingUtilCil.dll
        /// can stop Load from returning an instance. Every method reports success as 0 and failure
        /// as any other value, so results must be compared with 0 rather than read as true or
        /// false. Read methods deliver their data through out parameters; the return value carries
        /// only the status.
        /// </summary>
        public interface ISettingUtility
        {
            /// <summary>
            /// 共通設定の書き込みを行います。
            /// </summary>
            /// <param name="key">       キー</param>
            /// <param name="value">     値</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int WriteSettings(string key, string value, int iUser, string appName, string appVersion);

            /// <summary>
            /// 共通設定の一括書き込みを行います。
            /// </summary>
            /// <param name="map">       キー、値の複数連想配列</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int WriteSettingsAtOnce(Dictionary<string, string> map, int iUser, string appName, string appVersion);

            /// <summary>
            /// CAD毎の設定の書き込みを行います。
            /// </summary>
            /// <param name="cadId">     CADの識別 ID</param>
            /// <param name="cadVersion">CAD のバージョン</param>
            /// <param name="key">       キー</param>
            /// <param name="value">     値</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int WriteCadSettings(string cadId, string cadVersion, string key, string value, int iUser, string appName, string appVersion);

            /// <summary>
            /// CAD別設定の一括書き込みを行います。
            /// </summary>
            /// <param name="records">   レコード</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int WriteAllCadSettingsAtOnce(List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion);

            /// <summary>
            /// 変換設定の書き込みを行います。
            /// </summary>
            /// <param name="cadId">     CADの識別ID</param>
            /// <param name="key">       キー</param>
            /// <param name="value">     値</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int WriteTranslationSettings(string cadId, string key, string value, int iUser, string appName, string appVersion);

            /// <summary>
            /// 共通設定の読み込みを行います。
            /// </summary>
            /// <param name="key">       キー</param>
            /// <param name="value">     値</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int ReadSettings(string key, out string value, int iUser, string appName, string appVersion);

            /// <summary>
            /// CAD別設定の一括読み込みを行います。
            /// </summary>
            /// <param name="records">   レコード</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int ReadAllCadSettings(out List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion);

            /// <summary>
            /// CAD 毎の設定のCADIDの一覧取得を行います。
            /// </summary>
            /// <param name="cadIds">    CAD ID リスト</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="sAppName">  アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int ReadCadId(out List<string> cadIds, int iUser, string sAppName, string appVersion);

            /// <summary>
            /// 変換設定の読み込みを行います。
            /// </summary>
            /// <param name="cadId">     CADの識別 ID</param>
            /// <param name="key">       キー</param>
            /// <param name="value">     値</param>
            /// <param name="iUser">     ユーザーID</param>
            /// <param name="appName">   アプリケーション名</param>
            /// <param name="appVersion">アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int ReadTranslationSettings(string cadId, string key, out string value, int iUser, string appName, string appVersion);

            /// <summary>
            /// アプリケーションのインストールパスを取得します。
            /// </summary>
            /// <param name="installDir">   インストールディレクトリ</param>
            /// <param name="appName">      アプリケーション名</param>
            /// <param name="appVersion">   アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int GetInstallDirectory(out string installDir, string appName, string appVersion);

            /// <summary>
            /// 環境設定の保存パスを取得します。
            /// </summary>
            /// <param name="settingsDir">  環境設定の保存ディレクトリ</param>
            /// <param name="iUser">        ユーザーID</param>
            /// <param name="appNname">     アプリケーション名</param>
            /// <param name="appVersion">   アプリケーションバージョン</param>
            /// <returns>成功: 0, 失敗: 0以外</returns>
            int GetSettingsDirectory(out string settingsDir, int iUser, string appNname, string appVersion);

            /// <summary>
            /// 設定データをクリアする
            /// </summary>
            /// <param name="iUser">        ユーザーID</param>
            /// <param name="appName">      アプリケーション名</param>
            /// <param name="appVersion">   アプリケーションバージョン</param>
            int ClearSettings(int iUser, string appName, string appVersion);
        }
    }
}
