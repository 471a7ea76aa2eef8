// Stand-in for the outside library FirstFloor.ModernUI, which NuGet does not serve here.
// Only what AtUI calls, written from its callers: ModernWindow, ModernDialog.ShowMessage and RelayCommand.
using System;
using System.Windows;
using System.Windows.Input;

namespace FirstFloor.ModernUI.Windows.Controls
{
    /// <summary>
    /// The main window of a Modern UI application: a plain WPF window here.
    /// </summary>
    public class ModernWindow : Window
    {
    }

    /// <summary>
    /// Modern UI message dialog: shown as a WPF message box here.
    /// </summary>
    public static class ModernDialog
    {
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button, Window owner = null)
        {
            return owner == null ? MessageBox.Show(text, title, button) : MessageBox.Show(owner, text, title, button);
        }
    }
}

namespace FirstFloor.ModernUI.Presentation
{
    /// <summary>
    /// A command that runs a delegate, enabled while the given predicate says so.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
