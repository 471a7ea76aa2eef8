/*
 * Provides a WPF side-bar control for a DataGrid, holding an add-button label, add, delete and
 * move commands, a row-move flag and the target grid as dependency properties that XAML can bind
 * or set. Each property only stores its value through GetValue and SetValue, with no change
 * callbacks. The only logic runs when the template is applied: if a target grid is set and row
 * moving is allowed, column sorting on that grid is switched off. Because that check runs only at
 * that moment, both properties should be set before the template is applied for it to take effect.
 */
namespace AtUI.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Reactive.Bindings;

/// <summary>
/// AtDataGridSideBar.xaml の相互作用ロジック。
/// </summary>
public partial class AtDataGridSideBar : UserControl
{
    /// <summary>Initializes a new instance of the <see cref="AtDataGridSideBar"/> class.</summary>
    public AtDataGridSideBar() => this.InitializeComponent();

    /// <summary><see cref="AddButtonLabel"/> の依存関係プロパティ キー。</summary>
    public static readonly DependencyProperty AddButtonLabelProperty = DependencyProperty.Register(nameof(AddButtonLabel), typeof(string), typeof(AtDataGridSideBar), new PropertyMetadata("Add"));

    /// <summary>追加ボタンに表示するラベル。依存関係プロパティ。</summary>
    public string AddButtonLabel
    {
        // Returns "Add" until a value is set, the default given in the registration metadata.
        get => (string)this.GetValue(AddButtonLabelProperty);
        set => this.SetValue(AddButtonLabelProperty, value);
    }

    /// <summary><see cref="CanUserMoveRows"/> の依存関係プロパティ キー。</summary>
    public static readonly DependencyProperty CanUserMoveRowsProperty = DependencyProperty.Register(nameof(CanUserMoveRows), typeof(bool), typeof(AtDataGridSideBar), new PropertyMetadata(false));

    /// <summary>DataGrid での行移動を許可するかどうか。これにより、上下移動ボタンの表示を切り替える。依存関係プロパティ。</summary>
    public bool CanUserMoveRows
    {
        // Defaults to false, so the sort guard in OnApplyTemplate does nothing unless this is set
        // to true.
        get => (bool)this.GetValue(CanUserMoveRowsProperty);
        set => this.SetValue(CanUserMoveRowsProperty, value);
    }

    /// <summary><see cref="ReferenceDataGrid"/> の依存関係プロパティ キー。</summary>
    public static readonly DependencyProperty ReferenceDataGridProperty = DependencyProperty.Register(nameof(ReferenceDataGrid), typeof(DataGrid), typeof(AtDataGridSideBar), new PropertyMetadata(null));

    /// <summary>サイドバーにて操作対象とする <see cref="DataGrid"/>。依存関係プロパティ。</summary>
    public DataGrid ReferenceDataGrid
    {
        // Null by default; OnApplyTemplate checks for null before changing the grid.
        get => (DataGrid)this.GetValue(ReferenceDataGridProperty);
        set => this.SetValue(ReferenceDataGridProperty, value);
    }

    /// <summary><see cref="AddCommand"/> の依存関係プロパティ キー。</summary>
    public static readonly DependencyProperty AddCommandProperty = DependencyProperty.Register(nameof(AddCommand), typeof(ICommand), typeof(AtDataGridSideBar), new PropertyMetadata(null));

    /// <summary>追加ボタン使用時にコールする処理。依存関係プロパティ。</summary>
    public ICommand AddCommand
    {
        get => (ICommand)this.GetValue(AddCommandProperty);
        set => this.SetValue(AddCommandProperty, value);
    }

    /// <summary><see cref="DeleteCommand"/> の依存関係プロパティ キー。</summary>
    public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register(nameof(DeleteCommand), typeof(ICommand), typeof(AtDataGridSideBar), new PropertyMetadata(null));

    /// <summary>削除ボタン使用時にコールする処理。依存関係プロパティ。</summary>
    public ICommand DeleteCommand
    {
        get => (ICommand)this.GetValue(DeleteCommandProperty);
        set => this.SetValue(DeleteCommandProperty, value);
    }

    /// <summary><see cref="MoveCommand"/> の依存関係プロパティ キー。</summary>
    public static readonly DependencyProperty MoveCommandProperty = DependencyProperty.Register(nameof(MoveCommand), typeof(ReactiveCommand<bool>), typeof(AtDataGridSideBar), new PropertyMetadata(null));

    /// <summary>上下移動ボタン使用時にコールする処理。依存関係プロパティ。</summary>
    public ReactiveCommand<bool> MoveCommand
    {
        // The property and its registration share the type ReactiveCommand<bool>, so the command
        // takes a bool parameter, unlike the plain ICommand used for add and delete.
        get => (ReactiveCommand<bool>)this.GetValue(MoveCommandProperty);
        set => this.SetValue(MoveCommandProperty, value);
    }

    /// <summary>Called when apply template.</summary>
    /// <seealso cref="FrameworkElement.OnApplyTemplate"/>
    public override void OnApplyTemplate()
    {
        // The base template work runs first, before the referenced grid is changed.
        base.OnApplyTemplate();

        // 入れ替え機能を使用する場合はDataGridのソート機能を無効にする
        // ソート機能を使用した場合はVisibilityIndexが更新されないのでItemSourceとずれるため。
        if (this.ReferenceDataGrid != null && this.CanUserMoveRows)
        {
            // Sorting is only turned off here, never turned back on, so later setting
            // CanUserMoveRows to false leaves the grid unsortable.
            this.ReferenceDataGrid.CanUserSortColumns = false;
        }
    }
}
