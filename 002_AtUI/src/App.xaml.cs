/*
 * Starts a WPF window in a second application domain on its own STA thread and lets that window
 * call back into plugin functions held in the starting domain. ShowMainWindow stores the plugin
 * object and hooks assembly resolution. It then creates the second domain, hands it the starting
 * domain through a data slot, and runs ShowMainWindow_MainAppDomain there until the window's
 * Application stops, after which the domain is unloaded. PluginFuncs crosses back with DoCallBack,
 * passing the argument and the int result through named data slots on the starting domain.
 * CloseMainWindow shuts the window down from outside and suppresses the OnClosed callback.
 */
using FirstFloor.ModernUI.Presentation;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Sys = System;

namespace AtUI
{
    public partial class App : Application
    {
        /// <summary>
        /// Static fields exist once per application domain, so each domain has its own copy of
        /// these; the second domain fills its copy in ShowMainWindow_MainAppDomain.
        /// </summary>
        public static AppDomain DefaultAppDomain { get; private set; } = null;
        public static AppDomain MainAppDomain { get; private set; } = null;

        [Sys.STAThread]
        public static void ShowMainWindow(dynamic pluginFuncs = null)
        {
            // A null plugin object ends the call before anything is set up; Main reaches here with
            // no argument.
            if (pluginFuncs == null)
            {
                return;
            }

            // This is stored in the starting domain's copy of PluginFuncs, which is the copy that
            // CrossAppDomain callbacks later run against.
            PluginFuncs.SetPluginFuncs(pluginFuncs);

            string asmPath = Sys.Reflection.Assembly.GetExecutingAssembly().Location;
            // Keeps the folder part of the path, e.g. "C:\app\AtUI.exe" gives "C:\app"; it becomes
            // the base directory of the new domain.
            string asmDir = asmPath.Substring(0, asmPath.LastIndexOf('\\'));

            // アプリケーションドメインの作成
            if (DefaultAppDomain == null)
            {
                // Only the first call records the starting domain and hooks the resolver, so
                // repeated calls do not add the handler twice.
                DefaultAppDomain = Sys.AppDomain.CurrentDomain;
                DefaultAppDomain.SetData("APPBASE", asmDir);
                DefaultAppDomain.AssemblyResolve += AppDomain_AssemblyResolve;
            }

            // Application.Currentが初期化されていなければ、例外"Application オブジェクトは既に作成されています。"が出るので、
            // 初期化だけはしておいて、あとは無視することにする。
            if (Application.Current == null)
            {
                // Application.Current in the starting domain is what PluginFuncs.Invoke later
                // dispatches plugin calls to.
                new Application();
            }

            var thread = new Sys.Threading.Thread(() =>
            {
                // Gives the new domain the same friendly name, no evidence, asmDir as its base
                // directory, "ext" as a relative probing path and no shadow copying.
                MainAppDomain = Sys.AppDomain.CreateDomain(Sys.AppDomain.CurrentDomain.FriendlyName, null, asmDir, "ext", false);
                MainAppDomain.AssemblyResolve += AppDomain_AssemblyResolve;

                // Static fields are not shared between domains, so the starting domain is handed
                // over through a data slot and read back in ShowMainWindow_MainAppDomain.
                MainAppDomain.SetData(PropKey_DefaultAppDomain, DefaultAppDomain);
                // Blocks this thread until app.Run returns in the new domain; only then is the
                // domain unloaded.
                MainAppDomain.DoCallBack(ShowMainWindow_MainAppDomain);
                Sys.AppDomain.Unload(MainAppDomain);
            });
            // WPF windows need a single-threaded apartment thread.
            thread.SetApartmentState(Sys.Threading.ApartmentState.STA);
            thread.Start();
        }
        [Sys.STAThread]
        static void ShowMainWindow_MainAppDomain()
        {
            // Runs inside the new domain, where both static domain fields start out null.
            MainAppDomain = Sys.AppDomain.CurrentDomain;
            DefaultAppDomain = (Sys.AppDomain)Sys.AppDomain.CurrentDomain.GetData(PropKey_DefaultAppDomain);

            var app = new App();
            // Tablet input is turned off before the XAML resources and the main window are
            // created.
            DisableRealTimeStylusSupport();
            app.InitializeComponent();

            // Run blocks until the Application shuts down; CloseMainWindow sets this flag to true
            // first, so only a close by other means reports OnClosed to the plugin.
            SkipOnClosedCallback = false;
            app.Run();
            if (!SkipOnClosedCallback)
            {
                PluginFuncs.OnClosed();
            }
        }
        /// <summary>
        /// Hooked in both domains; it answers only the names below and leaves every other request
        /// to normal failure.
        /// </summary>
        static Sys.Reflection.Assembly AppDomain_AssemblyResolve(object sender, Sys.ResolveEventArgs args)
        {
            var appBase = Sys.AppDomain.CurrentDomain.BaseDirectory + "\\";
            var asmName = new Sys.Reflection.AssemblyName(args.Name);
            if (asmName.Name == "AtUI")
            {
                // AtUI is loaded from its .exe file in the domain's base directory, e.g.
                // "C:\app\AtUI.exe".
                return Sys.Reflection.Assembly.LoadFrom(appBase + asmName.Name + ".exe");
            }
            else if (args.Name == "System.Reactive.Interfaces, Version=3.0.0.0, Culture=neutral, PublicKeyToken=94bc3704cddfc263")
            {
                // A request for this exact System.Reactive version is answered with another
                // version of the same assembly; the next two branches do the same for Core and
                // Linq.
                return Sys.Reflection.Assembly.Load("System.Reactive.Interfaces, Version=3.0.1000.0, Culture=neutral, PublicKeyToken=94bc3704cddfc263");
            }
            else if (args.Name == "System.Reactive.Core, Version=3.0.1000.0, Culture=neutral, PublicKeyToken=94bc3704cddfc263")
            {
                return Sys.Reflection.Assembly.Load("System.Reactive.Core, Version=3.0.3000.0, Culture=neutral, PublicKeyToken=94bc3704cddfc263");
            }
            else if (args.Name == "System.Reactive.Linq, Version=3.0.1000.0, Culture=neutral, PublicKeyToken=94bc3704cddfc263")
            {
                return Sys.Reflection.Assembly.Load("System.Reactive.Linq, Version=3.0.3000.0, Culture=neutral, PublicKeyToken=94bc3704cddfc263");
            }
            return null;
        }

        /// <summary>
        /// Keys for the AppDomain.SetData and GetData slots used to pass values between the two
        /// domains.
        /// </summary>
        public static readonly string PropKey_DefaultAppDomain = "ELY_DefaultAppDomain";
        public static readonly string PropKey_Param = "ELY_Param";
        public static readonly string PropKey_Error = "ELY_Error";
        public static readonly string PropKey_Result = "ELY_Result";

        public static class PluginFuncs
        {
            /// <summary>
            /// Held as dynamic, so LoadPdf, SavePdf and OnClosed are bound on the plugin object at
            /// run time by name.
            /// </summary>
            static dynamic _pluginFuncs = null;

            public static int LoadPdf(string pdfPath)
            {
                // The lambda runs in the starting domain, where _pluginFuncs was set; in the
                // window's domain this field stays null.
                return CrossAppDomain(() => {
                    string param = (string)GetParam();

                    // The plugin's int return becomes the error slot value, which CrossAppDomain
                    // then returns to the caller.
                    SetError(Invoke(() =>
                    {
                        return (int)_pluginFuncs.LoadPdf(param);
                    }));
                }, pdfPath);
            }
            public static int SavePdf(string pdfPath)
            {
                return CrossAppDomain(() => {
                    string param = (string)GetParam();

                    SetError(Invoke(() =>
                    {
                        return (int)_pluginFuncs.SavePdf(param);
                    }));
                }, pdfPath);
            }
            public static void OnClosed()
            {
                // The plugin call returns nothing, so 0 is stored and the result is discarded.
                CrossAppDomain(() => {
                    SetError(Invoke(() =>
                    {
                        _pluginFuncs.OnClosed();
                        return 0;
                    }));
                }, null);
            }

            /// <summary>
            /// Order matters: the parameter is stored before the callback and the error slot is
            /// read after it, all on the starting domain's data, and every call reuses the same two
            /// slots.
            /// </summary>
            static int CrossAppDomain(Sys.CrossAppDomainDelegate func, object param)
            {
                SetParam(param);
                App.DefaultAppDomain.DoCallBack(func);
                return GetError();
            }
            static void SetParam(object param)
            {
                App.DefaultAppDomain.SetData(PropKey_Param, param);
            }
            static object GetParam()
            {
                return App.DefaultAppDomain.GetData(PropKey_Param);
            }
            static void SetError(int error)
            {
                App.DefaultAppDomain.SetData(PropKey_Error, error);
            }
            static int GetError()
            {
                // Unboxes the int that SetError stored during the callback.
                return (int)App.DefaultAppDomain.GetData(PropKey_Error);
            }

            static int Invoke(Sys.Func<int> func)
            {
                // Without a plugin object the call returns -1 and nothing is dispatched.
                if (_pluginFuncs == null)
                {
                    return -1;
                }
                // Runs func synchronously on the dispatcher of the starting domain's Application
                // and returns its int.
                return Application.Current.Dispatcher.Invoke(func);
            }

            public static void SetPluginFuncs(object pluginFuncs)
            {
                _pluginFuncs = pluginFuncs;
            }
        }

        [Sys.STAThread]
        public static void CloseMainWindow()
        {
            // Runs in the window's domain, where this flag and Application.Current belong; setting
            // the flag before shutdown makes ShowMainWindow_MainAppDomain skip OnClosed.
            App.MainAppDomain.DoCallBack(() => {
                SkipOnClosedCallback = true;
                // The call arrives on another thread, so Shutdown is sent through the window
                // thread's dispatcher.
                Application.Current.Dispatcher.Invoke(() => {
                    Application.Current.Shutdown();
                });
            });
        }
        /// <summary>
        /// One flag per domain, read after app.Run returns.
        /// </summary>
        static bool SkipOnClosedCallback = false;

        /// <summary>
        /// アプリケーションのエントリ ポイントを表します。
        /// </summary>
        [Sys.STAThread]
        public static void Main()
        {
            // Passes no plugin object, so ShowMainWindow returns at its null check.
            ShowMainWindow();
        }

        /// <summary>
        /// リアルタイムングスタイラス入力機能を無効にする
        /// </summary>
        public static void DisableRealTimeStylusSupport()
        {
            // With no tablet devices nothing is changed.
            var devices = System.Windows.Input.Tablet.TabletDevices;
            if (devices.Count > 0)
            {
                // Reads the non-public StylusLogic property of the current InputManager through
                // reflection.
                var stylusLogic = typeof(InputManager).InvokeMember(
                      "StylusLogic",
                      (System.Reflection.BindingFlags.GetProperty
                     | System.Reflection.BindingFlags.Instance
                     | System.Reflection.BindingFlags.NonPublic),
                      null, InputManager.Current, null);

                if (stylusLogic != null)
                {
                    var stylusLogicType = stylusLogic.GetType();
                    // Calls the non-public OnTabletRemoved for index 0 for as long as
                    // TabletDevices still lists a device.
                    while (devices.Count > 0)
                    {
                        stylusLogicType.InvokeMember(
                          "OnTabletRemoved",
                          (System.Reflection.BindingFlags.InvokeMethod
                         | System.Reflection.BindingFlags.Instance
                         | System.Reflection.BindingFlags.NonPublic),
                          null, stylusLogic, new object[] { (uint)0 });
                    }
                }
            }
        }
    }
}
