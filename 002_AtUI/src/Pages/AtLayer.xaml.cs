using System.Windows.Controls;

namespace AtUI.Pages
{
    /// <summary>
    /// AtLayer.xaml の相互作用ロジック：レイヤーとレイヤーグループのページ（DataContext は AtLayerPageViewModel）。
    /// クラス名は AtFormula.AtLayer と衝突しないよう AtUILayer（AtUIDataSource と同じ付け方）。
    /// </summary>
    public partial class AtUILayer : UserControl
    {
        public AtUILayer()
        {
            InitializeComponent();
        }
    }
}
