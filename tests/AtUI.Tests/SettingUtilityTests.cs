using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elysium.SettingUtility;
using Xunit;

namespace AtUI.Tests
{
    // 代用 SettingUtilCil.dll（stubs/SettingUtilCil）だけを一時フォルダにコピーして読み込む。
    // 同じアセンブリを別のフォルダから LoadFrom しても最初に読み込んだものが返るため、
    // フォルダは全テストで 1 つを共有し、テストごとにアプリ名を変えて設定を分ける。
    public class SettingUtilityTests
    {
        private static readonly string Folder = CopyStub();

        private static string CopyStub()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SettingUtilityTests-" + Guid.NewGuid().ToString("N"))).FullName;
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stub", "SettingUtilCil.dll"), Path.Combine(folder, "SettingUtilCil.dll"));
            return folder;
        }

        private static V1.ISettingUtility Util => V1.Load(Folder);

        private static void WithEnvDir(Action action)
        {
            Environment.SetEnvironmentVariable("ELY_E3DS_SETTING_UTILITY_DIR", Folder);
            try { action(); }
            finally { Environment.SetEnvironmentVariable("ELY_E3DS_SETTING_UTILITY_DIR", null); }
        }

        [Fact]
        public void V1Load_EveryOverloadWorksOnTheSameSettings()
        {
            WithEnvDir(() => Assert.Equal(0, V1.Load().WriteSettings("k", "v", 1, "V1Load", "1.0")));
            Assert.Equal(0, V1.Load(Folder).ReadSettings("k", out var a, 1, "V1Load", "1.0"));
            Assert.Equal(0, V1.Load(Folder, new V1.ProductInfo()).ReadSettings("k", out var b, 1, "V1Load", "1.0"));
            Assert.Equal(("v", "v"), (a, b));
        }

        [Fact]
        public void Load_FolderWithoutDll_ReturnsNull()
        {
            var empty = Directory.CreateDirectory(Path.Combine(Folder, "empty")).FullName;
            Assert.Null(V1.Load(empty));
            Assert.Null(V2.Load(empty));
        }

        [Fact]
        public void CommonSetting_WriteThenRead()
        {
            // 区切り文字・改行を含む値もそのまま戻る
            Assert.Equal(0, Util.WriteSettings("Path", "C:\\Work\tA\nB", 1, "Common", "1.0"));
            Assert.Equal(0, Util.ReadSettings("Path", out var value, 1, "Common", "1.0"));
            Assert.Equal("C:\\Work\tA\nB", value);
        }

        [Fact]
        public void WriteSettingsAtOnce_WritesEveryKey()
        {
            Assert.Equal(0, Util.WriteSettingsAtOnce(new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" }, 1, "AtOnce", "1.0"));
            Util.ReadSettings("a", out var a, 1, "AtOnce", "1.0");
            Util.ReadSettings("b", out var b, 1, "AtOnce", "1.0");
            Assert.Equal(("1", "2"), (a, b));
        }

        [Fact]
        public void CadSettings_WriteOneAndAll_ReadAllAndCadIds()
        {
            var u = Util;
            Assert.Equal(0, u.WriteCadSettings("SW", "2024", "Unit", "mm", 1, "Cad", "1.0"));
            Assert.Equal(0, u.WriteAllCadSettingsAtOnce(new List<Tuple<string, string, string, string>>
                { Tuple.Create("SW", "2024", "Scale", "1"), Tuple.Create("CATIA", "R2022x", "Unit", "inch") }, 1, "Cad", "1.0"));
            Assert.Equal(0, u.ReadAllCadSettings(out var records, 1, "Cad", "1.0"));
            Assert.Equal(new[] { Tuple.Create("SW", "2024", "Unit", "mm"), Tuple.Create("SW", "2024", "Scale", "1"), Tuple.Create("CATIA", "R2022x", "Unit", "inch") }, records);
            Assert.Equal(0, u.ReadCadId(out var ids, 1, "Cad", "1.0"));
            Assert.Equal(new[] { "SW", "CATIA" }, ids);
        }

        [Fact]
        public void TranslationSetting_IsKeptPerCadId()
        {
            Util.WriteTranslationSettings("SW", "Color", "Red", 1, "Translation", "1.0");
            Util.WriteTranslationSettings("CATIA", "Color", "Blue", 1, "Translation", "1.0");
            Assert.Equal(0, Util.ReadTranslationSettings("SW", "Color", out var value, 1, "Translation", "1.0"));
            Assert.Equal("Red", value);
        }

        [Fact]
        public void SettingsAndInstallDirectories()
        {
            Util.WriteSettings("k", "v", 1, "Dirs", "1.0");
            Assert.Equal(0, Util.GetSettingsDirectory(out var settings, 1, "Dirs", "1.0"));
            Assert.StartsWith(Path.Combine(Folder, "settings"), settings);
            Assert.NotEmpty(Directory.GetFiles(settings));

            var install = Directory.CreateDirectory(Path.Combine(Folder, "install", "Dirs", "1.0")).FullName;
            Assert.Equal(0, Util.GetInstallDirectory(out var dir, "Dirs", "1.0"));
            Assert.Equal(install, dir);
            Assert.NotEqual(0, Util.GetInstallDirectory(out dir, "Dirs", "9.9"));
        }

        [Fact]
        public void ClearSettings_RemovesOnlyThatVersion()
        {
            var u = Util;
            u.WriteSettings("k", "v", 1, "Clear", "1.0");
            u.WriteCadSettings("SW", "2024", "Unit", "mm", 1, "Clear", "1.0");
            u.WriteSettings("k", "v", 1, "Clear", "2.0");
            Assert.Equal(0, u.ClearSettings(1, "Clear", "1.0"));
            Assert.NotEqual(0, u.ReadSettings("k", out _, 1, "Clear", "1.0"));
            u.ReadAllCadSettings(out var cad, 1, "Clear", "1.0");
            Assert.Empty(cad);
            Assert.Equal(0, u.ReadSettings("k", out _, 1, "Clear", "2.0"));
        }

        [Fact]
        public void ReadSettings_KeyNeverWritten_FailsWithNull()
        {
            Util.WriteSettings("written", "v", 1, "Missing", "1.0");
            Assert.NotEqual(0, Util.ReadSettings("never", out var value, 1, "Missing", "1.0"));
            Assert.Null(value);
        }

        [Fact]
        public void V2Load_EveryOverloadWorksOnTheSameSettings()
        {
            WithEnvDir(() => Assert.Equal(0, V2.Load().WriteSettings("k", "v", 1, "V2Load", "1.0")));
            Assert.Equal(0, V2.Load(Folder).ReadSettings("k", out var a, 1, "V2Load", "1.0"));
            Assert.Equal(0, V2.Load(Folder, new V2.ProductInfo()).ReadSettings("k", out var b, 1, "V2Load", "1.0"));
            Assert.Equal(("v", "v"), (a, b));
        }

        [Fact]
        public void GetInstallVersions_ListsVersionFolders()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "install", "Versions", "2.0"));
            Directory.CreateDirectory(Path.Combine(Folder, "install", "Versions", "1.0"));
            Assert.Equal(0, V2.Load(Folder).GetInstallVersions(out var versions, "Versions"));
            Assert.Equal(new[] { "1.0", "2.0" }, versions);
            Assert.NotEqual(0, V2.Load(Folder).GetInstallVersions(out _, "NotInstalled"));
        }

        [Fact]
        public void ScenarioDirectories_WriteThenRead()
        {
            var u = V2.Load(Folder);
            var written = new List<V2.ScenarioInfo> { new V2.ScenarioInfo { Label = "A", Path = "/a" }, new V2.ScenarioInfo { Label = "B", Path = "/b" } };
            Assert.Equal(0, u.WriteScenarioDirectory(written, 1, "Scenario", "1.0"));
            Assert.Equal(0, u.ReadScenarioDirectory(out var read, 1, "Scenario", "1.0"));
            Assert.Equal(new[] { "A=/a", "B=/b" }, read.Select(s => s.Label + "=" + s.Path));
        }

        [Fact]
        public void ProductInfos_DoNotSeeEachOthersSettings()
        {
            var infos = new[] { new V2.ProductInfo { Company = "A", Series = "X" }, new V2.ProductInfo { Company = "A", Series = "Y" }, new V2.ProductInfo { Company = "B", Series = "X" } };
            foreach (var i in infos)
                V2.Load(Folder, i).WriteSettings("Owner", i.Company + i.Series, 1, "Products", "1.0");
            foreach (var i in infos)
            {
                V2.Load(Folder, i).ReadSettings("Owner", out var owner, 1, "Products", "1.0");
                Assert.Equal(i.Company + i.Series, owner);
            }
        }
    }
}
