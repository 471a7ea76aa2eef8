/*
 * Main WPF window that creates its own view model, exposes static shortcuts to it, and turns File
 * menu clicks into file dialogs. The chosen path goes to a command on the formula view model: Open
 * or Save for JSON formula files, LoadPdf or SavePdf for PDFs.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;

namespace AtUI
{
    /// <summary>
    /// AtMainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class AtMainWindow : ModernWindow
    {
        /// <summary>
        /// Returns null if Application.Current.MainWindow is some other type; the empty setters
        /// below mean assignments to these static properties are ignored.
        /// </summary>
        public static AtMainWindow MainWindow
        {
            // 下記のビューとして使われてしまうと、Current.MainWindowが、プロパティとして呼出されなくなる問題が発生するので、
            // 名称を衝突してる副作用を防ぐたに、わざと衝突しない名称のビューを明示的に定義しします。
            get { return Application.Current.MainWindow as AtMainWindow; }
            set { }
        }
        /// <summary>
        /// Chains through MainWindowViewModel with no null checks, so it needs the main window to
        /// exist with its DataContext already set.
        /// </summary>
        public static AtUI.Pages.ViewModels.AtFormulaViewModel FormulaViewModel
        {
            get { return MainWindowViewModel.FormulaViewModel; }
            set { }
        }
        public static AtUI.Pages.ViewModels.AtMainWindowViewModel MainWindowViewModel
        {
            get { return MainWindow.DataContext as AtUI.Pages.ViewModels.AtMainWindowViewModel; }
            set { }
        }

        public AtMainWindow()
        {
            InitializeComponent();

            // The view model is created here, so the static properties above only work after this
            // constructor has run.
            this.DataContext = new Pages.ViewModels.AtMainWindowViewModel();

            // Owner設定でlogを表示する
            var helper = new System.Windows.Interop.WindowInteropHelper(this);
            helper.Owner = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
        }

        /// <summary>
        /// Filter strings use the file dialog format "label|pattern".
        /// </summary>
        private const string FormulaFileFilter = "Formula (*.json)|*.json";
        private const string PdfFileFilter = "PDF (*.pdf)|*.pdf";

        /// <summary>
        /// Null when DataContext is not an AtMainWindowViewModel; the click handlers then do
        /// nothing.
        /// </summary>
        private AtUI.Pages.ViewModels.AtFormulaViewModel CurrentFormulaViewModel
        {
            get { return (DataContext as AtUI.Pages.ViewModels.AtMainWindowViewModel)?.FormulaViewModel; }
        }

        // ファイル → フォーミュラを開く
        private void OpenFormula_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = FormulaFileFilter };
            // ShowDialog returns bool?, so only an explicit OK (true) continues, while a cancel
            // gives false.
            if (dialog.ShowDialog(this) == true)
            {
                CurrentFormulaViewModel?.Open.Execute(dialog.FileName);
            }
        }

        // ファイル → フォーミュラを保存
        private void SaveFormula_Click(object sender, RoutedEventArgs e)
        {
            // DefaultExt is added when the typed file name has no extension.
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = FormulaFileFilter, DefaultExt = ".json" };
            if (dialog.ShowDialog(this) == true)
            {
                CurrentFormulaViewModel?.Save.Execute(dialog.FileName);
            }
        }

        // ファイル → PDFを読み込む（ホストに依頼）
        private void LoadPdf_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = PdfFileFilter };
            if (dialog.ShowDialog(this) == true)
            {
                CurrentFormulaViewModel?.LoadPdf.Execute(dialog.FileName);
            }
        }

        // ファイル → PDFを保存（ホストに依頼）
        private void SavePdf_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = PdfFileFilter, DefaultExt = ".pdf" };
            if (dialog.ShowDialog(this) == true)
            {
                CurrentFormulaViewModel?.SavePdf.Execute(dialog.FileName);
            }
        }
    }
}
