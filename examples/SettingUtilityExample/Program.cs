/*
 * Copies SettingUtilCil.dll into a fresh temporary folder and loads it through V2.Load. It then
 * writes general and CAD settings, reads them back with the settings directory and prints them.
 * Finally it prints what V1.Load returns for a folder with no dll.
 */
using System;
using System.IO;
using Elysium.SettingUtility;

// 代用 SettingUtilCil.dll だけを一時フォルダに置き、V2.Load で読み込んで設定を書き、読み戻す。
class Program
{
    static void Main()
    {
        // The "N" format gives 32 hex digits without dashes, so each run gets its own folder.
        var folder = Path.Combine(Path.GetTempPath(), "SettingUtilityExample-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // The dll is taken from the stub folder beside this program.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stub", "SettingUtilCil.dll"), Path.Combine(folder, "SettingUtilCil.dll"));

        var util = V2.Load(folder, new V2.ProductInfo { Company = "Elysium", Series = "3DEXPERIENCE WORKS" });
        // Every call passes the same trailing 1, "AtUI" and "1.0".
        util.WriteSettings("Language", "ja", 1, "AtUI", "1.0");
        util.WriteSettings("Theme", "Dark", 1, "AtUI", "1.0");
        util.WriteCadSettings("SW", "2024", "Unit", "mm", 1, "AtUI", "1.0");

        util.ReadSettings("Language", out var language, 1, "AtUI", "1.0");
        util.ReadSettings("Theme", out var theme, 1, "AtUI", "1.0");
        util.ReadAllCadSettings(out var cad, 1, "AtUI", "1.0");
        util.GetSettingsDirectory(out var dir, 1, "AtUI", "1.0");
        Console.WriteLine($"Language = {language}");
        Console.WriteLine($"Theme = {theme}");
        // Each CAD record is a four-item tuple, printed as Item1 Item2: Item3 = Item4.
        foreach (var r in cad)
            Console.WriteLine($"CAD {r.Item1} {r.Item2}: {r.Item3} = {r.Item4}");
        Console.WriteLine($"Settings directory: {dir}");

        var empty = Directory.CreateDirectory(Path.Combine(folder, "empty")).FullName;
        // The ?. and ?? print "null" when V1.Load returns null.
        Console.WriteLine($"V1.Load(folder without dll) = {V1.Load(empty)?.ToString() ?? "null"}");
    }
}
