/*
 * Finds the settings DLL in the caller's folder or the default one, loads it by reflection, and
 * builds the type named at construction, passing the product info as the only constructor
 * argument.
 */
using System.IO;
using System.Reflection;

namespace Elysium.SettingUtility
{
    internal class LoadImpl<T> where T : class
    {
        private string _typeName;
        public LoadImpl(string typeName)
        {
            _typeName = typeName;
        }

        public T Load(string directory, Common.IProductInfo productInfo)
        {
            var strAsmPath = Path.Combine(string.IsNullOrEmpty(directory) ? Loader.Directory : directory, Loader.DllFileName);
            if (!File.Exists(strAsmPath))
                return null;

            var type = Assembly.LoadFrom(strAsmPath).GetType(TypeName);
            var args = new object[] { productInfo };
            T instance = null;

            try
            {
                // The result is null if construction throws, which includes a type name not found
                // in the DLL, or if the object does not implement T.
                instance = System.Activator.CreateInstance(type, args) as T;
            }
            catch { }

            return instance;
        }

        public string TypeName { get { return _typeName; } }
    }
}
