/*
 * Works out where the settings DLL lives. A set, non-empty environment variable wins; otherwise a
 * fixed subfolder of the 64-bit Common Files folder is used.
 */
using System;
using System.IO;

namespace Elysium.SettingUtility
{
    internal static class Loader
    {
        internal static string Directory
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("ELY_E3DS_SETTING_UTILITY_DIR");
                if (!string.IsNullOrEmpty(path))
                    return path;

                // 環境変数が正しくセットされていない場合は、
                // 従来のパスから取得。
                return Path.Combine(
                    Environment.GetEnvironmentVariable("CommonProgramW6432"),
                    "Elysium\\3DxSUITE\\Setting Utility");
            }
        }

        internal static string DllFileName { get { return "SettingUtilCil.dll"; } }

        /// <summary>
        /// This is recomputed from Directory on every read, so a later change to the environment
        /// variable is picked up.
        /// </summary>
        internal static string DllPath { get { return Path.Combine(Directory, DllFileName); } }
    }
}
