/*
 * Second-generation entry point to the settings DLL. Each Load overload funnels into the
 * two-argument form, which asks LoadImpl to build SettingUtilityV2 from the DLL and returns it as
 * this ISettingUtility, or null. The interface repeats the first-generation calls and adds
 * installed-version listing and scenario read and write through ScenarioInfo.
 */
using System;
using System.Collections.Generic;
using Elysium.SettingUtility;

namespace Elysium.SettingUtility
{
    public static class V2
    {
        /// <summary>
        ///     SettingUtilCilをロード
        ///     DLLが存在するディレクトリが E3Seriesインストールディレクトリに
        ///     正しく設定されていない場合に使用する。（推奨されない）
        /// </summary>
        /// <returns>正常ロードで、Loadクラスのインスタンスを返す</returns>
        public static ISettingUtility Load()
        {
            // Passing the default folder explicitly has the same effect as passing null or empty,
            // because LoadImpl falls back to Loader.Directory.
            return Load(Loader.Directory, null);
        }

        /// <summary>
        ///      SettingUtilCilをロード
        /// </summary>
        /// <param name="directory">SettingUtilCil.DLLの存在するディレクトリ</param>
        /// <returns>正常ロードで、Loadクラスのインスタンスを返す</returns>
        public static ISettingUtility Load(string directory)
        {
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
            // The cast target is V2.ISettingUtility, which is a distinct type from
            // V1.ISettingUtility, so a loaded type that implements only the V1 interface yields
            // null.
            return new LoadImpl<ISettingUtility>("Elysium.SettingUtility.SettingUtilityV2").Load(directory, productInfo);
        }

        /// <summary>
        /// Nothing is added, so Company and Series start as empty strings. Load accepts only this
        /// type, not a plain V1.ProductInfo.
        /// </summary>
        public class ProductInfo : V1.ProductInfo
        {
        }

        /// <summary>
        /// Label and Path default to null, unlike the empty strings in ProductInfo.
        /// </summary>
        public class ScenarioInfo
        {
            public string Label { get; set; }
            public string Path { get; set; }
        }

        public interface ISettingUtility
        {
            int WriteSettings(string key, string value, int iUser, string appName, string appVersion);

            int WriteSettingsAtOnce(Dictionary<string, string> map, int iUser, string appName, string appVersion);

            int WriteCadSettings(string cadId, string cadVersion, string key, string value, int iUser, string appName, string appVersion);

            int WriteAllCadSettingsAtOnce(List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion);

            int WriteTranslationSettings(string cadId, string key, string value, int iUser, string appName, string appVersion);

            int ReadSettings(string key, out string value, int iUser, string appName, string appVersion);
            
            int ReadAllCadSettings(out List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion);

            int ReadCadId(out List<string> cadIds, int iUser, string sAppName, string appVersion);
            
            int ReadTranslationSettings(string cadId, string key, out string value, int iUser, string appName, string appVersion);

            int GetInstallDirectory(out string installDir, string appName, string appVersion);

            int GetSettingsDirectory(out string settingsDir, int iUser, string appNname, string appVersion);

            int ClearSettings(int iUser, string appName, string appVersion);

            /// <summary>
            /// Unlike the other calls, this takes only an application name, with no user or
            /// version.
            /// </summary>
            int GetInstallVersions(out List<string> versions, string appName);

            int ReadScenarioDirectory(out List<ScenarioInfo> scenarios, int iUser, string appNname, string appVersion);

            int WriteScenarioDirectory(List<ScenarioInfo> scenarios, int iUser, string appNname, string appVersion);
        }
    }
}
