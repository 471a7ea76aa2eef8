// AtUI のホスト（PDF アプリケーション）の役の例：Windows でのみ動く（WPF）。
// The host's part, and no more: load AtUI.exe, open the editor, pass a picked field name, close the editor.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace AtUIHost
{
    /// <summary>
    /// App.ShowMainWindow に渡すホストの関数。App は dynamic で呼ぶので public であること。
    /// </summary>
    public class PluginFuncs
    {
        /// <summary>
        /// Only logs the path and returns 0, without touching any file.
        /// </summary>
        public int LoadPdf(string pdfPath)
        {
            Console.WriteLine("host: LoadPdf " + pdfPath);
            return 0;
        }

        public int SavePdf(string pdfPath)
        {
            Console.WriteLine("host: SavePdf " + pdfPath);
            return 0;
        }

        /// <summary>
        /// BeginInvokeShutdown only queues the shutdown, so Dispatcher.Run in Main returns after
        /// this call finishes.
        /// </summary>
        public void OnClosed()
        {
            Console.WriteLine("host: the editor was closed");
            // ホストのスレッド（ディスパッチャー）で呼ばれる：ホストも終える
            Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // AtUI.exe はこの exe と同じフォルダにある（プロジェクト参照でコピーされる）
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Assembly atUI = Assembly.LoadFrom(Path.Combine(dir, "AtUI.exe"));
            // With throwOnError true, a missing type throws instead of returning null.
            Type app = atUI.GetType("AtUI.App", true);
            Type widgetViewModel = atUI.GetType("AtUI.Pages.ViewModels.AtWidgetViewModel", true);

            // エディターはこのスレッドのディスパッチャーでホストを呼ぶ（LoadPdf、SavePdf、OnClosed）ので、
            // 対話は別のスレッドで行い、このスレッドはディスパッチャーを回す
            app.GetMethod("ShowMainWindow").Invoke(null, new object[] { new PluginFuncs() });
            // This is captured on the main thread, because Dispatcher.CurrentDispatcher on the
            // dialogue thread would create a different dispatcher.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            // A background thread cannot keep the process alive once Main returns, even while it
            // waits on ReadLine.
            var dialogue = new Thread(() =>
            {
                Console.WriteLine("Editor opened. On the Widgets page, add a widget (a new formula has none) and press its Pick button, then press Enter here to pass the field name \"Field1\".");
                Console.ReadLine();

                // SetFieldName is static, since the target is null, and its boxed bool is unboxed
                // here.
                bool picked = (bool)widgetViewModel.GetMethod("SetFieldName").Invoke(null, new object[] { "Field1" });
                Console.WriteLine(picked ? "Field1 was set as the widget's name." : "No widget was waiting for a field name.");

                Console.WriteLine("Press Enter to close the editor.");
                Console.ReadLine();
                app.GetMethod("CloseMainWindow").Invoke(null, null);
                // Stops the main thread's dispatcher, so Dispatcher.Run returns and Main ends.
                dispatcher.InvokeShutdown();
            }) { IsBackground = true };
            dialogue.Start();
            // Blocks here, running the editor's calls to the host until one of the two shutdowns
            // arrives.
            Dispatcher.Run();
        }
    }
}
