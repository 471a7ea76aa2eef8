// メーカー製 SettingUtilCil.dll の代用品。呼び出し側（003_ElysiumSettingUtility の V1/V2）から書き起こしたもの。
// 設定は dll と同じフォルダの settings/<会社>/<シリーズ>/<ユーザー>/<アプリ>/<バージョン>/ に
// タブ区切りのテキストファイルとして保存する。インストール先は dll と同じフォルダの install/<アプリ>/<バージョン>。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Elysium.SettingUtility
{
    /// <summary>
    /// V1.Load が生成するクラス
    /// </summary>
    public class SettingUtility : V1.ISettingUtility
    {
        private readonly string _company;
        private readonly string _series;

        /// <param name="productInfo">会社名とシリーズ（null なら空）</param>
        public SettingUtility(V1.ProductInfo productInfo)
        {
            _company = productInfo?.Company;
            _series = productInfo?.Series;
        }

        /// <summary>dll のあるフォルダ</summary>
        protected static string Root => Path.GetDirectoryName(typeof(SettingUtility).Assembly.Location);

        // 空の名前はフォルダ階層がずれないよう "_" にする
        private static string Name(string s) => string.IsNullOrEmpty(s) ? "_" : s;

        private string Dir(int iUser, string appName, string appVersion) =>
            Path.Combine(Root, "settings", Name(_company), Name(_series), iUser.ToString(), appName, appVersion);

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

        /// <summary>ファイルの全行（各行はタブ区切りの列）。ファイルがなければ空。</summary>
        protected List<string[]> Rows(string file, int iUser, string appName, string appVersion)
        {
            var path = Path.Combine(Dir(iUser, appName, appVersion), file);
            return File.Exists(path)
                ? File.ReadAllLines(path).Select(l => l.Split('\t').Select(Regex.Unescape).ToArray()).ToList()
                : new List<string[]>();
        }

        /// <summary>ファイルの全行を書き換える。</summary>
        protected int Save(List<string[]> rows, string file, int iUser, string appName, string appVersion)
        {
            var dir = Directory.CreateDirectory(Dir(iUser, appName, appVersion)).FullName;
            File.WriteAllLines(Path.Combine(dir, file), rows.Select(r => string.Join("\t", r.Select(Escape))));
            return 0;
        }

        /// <summary>最後の列以外がキー。同じキーの行を置き換える。</summary>
        private int Put(string file, int iUser, string appName, string appVersion, params string[] record)
        {
            var rows = Rows(file, iUser, appName, appVersion);
            rows.RemoveAll(r => r.Take(r.Length - 1).SequenceEqual(record.Take(record.Length - 1)));
            rows.Add(record);
            return Save(rows, file, iUser, appName, appVersion);
        }

        /// <summary>キーに一致する行の最後の列を読む。なければ 1 と null。</summary>
        private int Get(out string value, string file, int iUser, string appName, string appVersion, params string[] keys)
        {
            value = Rows(file, iUser, appName, appVersion).FirstOrDefault(r => r.Take(r.Length - 1).SequenceEqual(keys))?.Last();
            return value == null ? 1 : 0;
        }

        private static string TranslationFile(string cadId) => "translation_" + cadId + ".txt";

        public int WriteSettings(string key, string value, int iUser, string appName, string appVersion) =>
            Put("common.txt", iUser, appName, appVersion, key, value);

        public int WriteSettingsAtOnce(Dictionary<string, string> map, int iUser, string appName, string appVersion) =>
            map.Sum(p => WriteSettings(p.Key, p.Value, iUser, appName, appVersion));

        public int WriteCadSettings(string cadId, string cadVersion, string key, string value, int iUser, string appName, string appVersion) =>
            Put("cad.txt", iUser, appName, appVersion, cadId, cadVersion, key, value);

        public int WriteAllCadSettingsAtOnce(List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion) =>
            records.Sum(r => WriteCadSettings(r.Item1, r.Item2, r.Item3, r.Item4, iUser, appName, appVersion));

        public int WriteTranslationSettings(string cadId, string key, string value, int iUser, string appName, string appVersion) =>
            Put(TranslationFile(cadId), iUser, appName, appVersion, key, value);

        public int ReadSettings(string key, out string value, int iUser, string appName, string appVersion) =>
            Get(out value, "common.txt", iUser, appName, appVersion, key);

        public int ReadAllCadSettings(out List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion)
        {
            records = Rows("cad.txt", iUser, appName, appVersion).Select(r => Tuple.Create(r[0], r[1], r[2], r[3])).ToList();
            return 0;
        }

        public int ReadCadId(out List<string> cadIds, int iUser, string sAppName, string appVersion)
        {
            cadIds = Rows("cad.txt", iUser, sAppName, appVersion).Select(r => r[0]).Distinct().ToList();
            return 0;
        }

        public int ReadTranslationSettings(string cadId, string key, out string value, int iUser, string appName, string appVersion) =>
            Get(out value, TranslationFile(cadId), iUser, appName, appVersion, key);

        public int GetInstallDirectory(out string installDir, string appName, string appVersion)
        {
            installDir = Path.Combine(Root, "install", appName, appVersion);
            if (Directory.Exists(installDir))
                return 0;
            installDir = null;
            return 1;
        }

        public int GetSettingsDirectory(out string settingsDir, int iUser, string appNname, string appVersion)
        {
            settingsDir = Dir(iUser, appNname, appVersion);
            return 0;
        }

        public int ClearSettings(int iUser, string appName, string appVersion)
        {
            var dir = Dir(iUser, appName, appVersion);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            return 0;
        }
    }

    /// <summary>
    /// V2.Load が生成するクラス。V1 の機能にインストール済みバージョンとシナリオディレクトリを加える。
    /// </summary>
    public class SettingUtilityV2 : SettingUtility, V2.ISettingUtility
    {
        /// <param name="productInfo">会社名とシリーズ（null なら空）</param>
        public SettingUtilityV2(V1.ProductInfo productInfo) : base(productInfo) { }

        public int GetInstallVersions(out List<string> versions, string appName)
        {
            var dir = Path.Combine(Root, "install", appName);
            versions = Directory.Exists(dir) ? Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(v => v, StringComparer.Ordinal).ToList() : null;
            return versions == null ? 1 : 0;
        }

        public int ReadScenarioDirectory(out List<V2.ScenarioInfo> scenarios, int iUser, string appNname, string appVersion)
        {
            scenarios = Rows("scenario.txt", iUser, appNname, appVersion).Select(r => new V2.ScenarioInfo { Label = r[0], Path = r[1] }).ToList();
            return 0;
        }

        public int WriteScenarioDirectory(List<V2.ScenarioInfo> scenarios, int iUser, string appNname, string appVersion) =>
            Save(scenarios.Select(s => new[] { s.Label, s.Path }).ToList(), "scenario.txt", iUser, appNname, appVersion);
    }
}
