namespace Elysium.SettingUtility
{
    internal static class Common
    {
        /// <summary>
        /// Passed as the only constructor argument of the loaded type; Load overloads without it
        /// pass null.
        /// </summary>
        public interface IProductInfo
        {
            /// <summary>
            /// 会社名
            /// </summary>
            string Company { get; }

            /// <summary>
            /// SettingUtilが使われるソフトウエア
            /// （3DEXPERIENCE WORKS/3DExperience R2022xの別など）
            /// </summary>
            string Series { get; }
        }
    }
}
