/*
 * Code-behind for the widget page. It loads the XAML and, when a row's type drop-down opens, runs
 * that row's DropDownOpen command; a sender without an AtWidgetViewModel context is ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AtUI.Pages.ViewModels;

namespace AtUI.Pages
{
    /// <summary>
    /// AtWidget.xaml の相互作用ロジック：ウィジェットのページ（DataContext は AtWidgetPageViewModel）。
    /// クラス名は AtFormula.AtWidget と衝突しないよう AtUIWidget（AtUIDataSource と同じ付け方）。
    /// </summary>
    public partial class AtUIWidget : UserControl
    {
        public AtUIWidget()
        {
            InitializeComponent();
        }

        // 種類のドロップダウンを開く時に、選べる種類を行のビューモデルに作らせる
        private void SelectWidgetTypeComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as AtWidgetViewModel)?.DropDownOpen.Execute();
        }
    }
}
