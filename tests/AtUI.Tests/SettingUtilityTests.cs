/*
 * Checks that the V1 and V2 setting-utility loaders, given the stub DLL, work on the same settings
 * however they are reached, return null for a folder without the DLL, and keep settings apart for
 * each product info. The stub is copied once into a temporary folder that every test shares.
 * WithEnvDir points the environment variable at that folder only while one action runs, and the
 * parameterless Load is called only inside it. Each test writes through one load and reads back
 * through others with the same key, app name and version.
 */
using System;
using System.IO;
using Elysium.SettingUtility;
using Xunit;

namespace AtUI.Tests
{
    // 代用 SettingUtilCil.dll（stubs/SettingUtilCil）だけを一時フォルダにコピーして読み込む。
    // 同じアセンブリを別のフォルダから LoadFrom しても最初に読み込んだものが返るため、
    // フォルダは全テストで 1 つを共有し、テストごとにアプリ名を変えて設定を分ける。
    public class SettingUtilityTests
    {
        /// <summary>
        /// A static initializer runs CopyStub once, so every test uses the same copy.
        /// </summary>
        private static readonly string Folder = CopyStub();

        private static string CopyStub()
        {
            // The GUID in "N" form gives the folder a fresh name on each run, so earlier runs
            // cannot leave settings behind.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SettingUtilityTests-" + Guid.NewGuid().ToString("N"))).FullName;
            // The stub must be in a "stub" subfolder of the test output. If File.Copy throws here,
            // the type initializer fails and so does every test.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stub", "SettingUtilCil.dll"), Path.Combine(folder, "SettingUtilCil.dll"));
            return folder;
        }

        private static void WithEnvDir(Action action)
        {
            // The finally block clears the variable even when the action's assertion throws, so
            // the folder-based loads in other tests never see it.
            Environment.SetEnvironmentVariable("ELY_E3DS_SETTING_UTILITY_DIR", Folder);
            try { action(); }
            finally { Environment.SetEnvironmentVariable("ELY_E3DS_SETTING_UTILITY_DIR", null); }
        }

        [Fact]
        public void V1Load_EveryOverloadWorksOnTheSameSettings()
        {
            // A return of 0 is treated as success. The app name "V1Load" keeps these settings
            // apart from those of the other tests in the shared folder.
            WithEnvDir(() => Assert.Equal(0, V1.Load().WriteSettings("k", "v", 1, "V1Load", "1.0")));
            Assert.Equal(0, V1.Load(Folder).ReadSettings("k", out var a, 1, "V1Load", "1.0"));
            Assert.Equal(0, V1.Load(Folder, new V1.ProductInfo()).ReadSettings("k", out var b, 1, "V1Load", "1.0"));
            // Comparing tuples checks both values read back in a single assertion.
            Assert.Equal(("v", "v"), (a, b));
        }

        [Fact]
        public void Load_FolderWithoutDll_ReturnsNull()
        {
            // CreateDirectory does not fail if "empty" already exists, and nothing is ever copied
            // into it.
            var empty = Directory.CreateDirectory(Path.Combine(Folder, "empty")).FullName;
            Assert.Null(V1.Load(empty));
            Assert.Null(V2.Load(empty));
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
        public void ProductInfos_DoNotSeeEachOthersSettings()
        {
            // Each pair of infos differs in only Company or only Series, so each field is shown to
            // separate settings by itself.
            var infos = new[] { new V2.ProductInfo { Company = "A", Series = "X" }, new V2.ProductInfo { Company = "A", Series = "Y" }, new V2.ProductInfo { Company = "B", Series = "X" } };
            foreach (var i in infos)
                V2.Load(Folder, i).WriteSettings("Owner", i.Company + i.Series, 1, "Products", "1.0");
            foreach (var i in infos)
            {
                // The return value is not checked here. A wrong owner value is what fails the
                // test.
                V2.Load(Folder, i).ReadSettings("Owner", out var owner, 1, "Products", "1.0");
                Assert.Equal(i.Company + i.Series, owner);
            }
        }
    }
}
