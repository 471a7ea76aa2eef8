/*
 * Code-behind for the trigger/action page; the constructor only loads the XAML-defined UI.
 */
using System.Windows.Controls;

namespace AtUI.Pages
{
    /// <summary>
    /// AtTriggerAction.xaml の相互作用ロジック：トリガー/アクションのページ（DataContext は AtTriggerActionPageViewModel）。
    /// </summary>
    public partial class AtUITriggerAction : UserControl
    {
        public AtUITriggerAction()
        {
            InitializeComponent();
        }
    }
}
