/*
 * Command that closes the Window passed as its parameter. Any other parameter, null included, does
 * nothing, and the command is always executable.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace Valtero.StyleableWindow
{
    public class WindowCloseCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var window = parameter as Window;
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
