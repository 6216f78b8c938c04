/*
 * Wraps an Action or an Action<T> as an ICommand whose CanExecute always returns true. Bound
 * controls therefore stay enabled, and CanExecuteChanged is never raised.
 */
using System;
using System.Windows.Input;

namespace LanbeTro.Core
{
    public class ViewModelDelegateCommand : ICommand
    {
        private Action _executeMethod;

        public ViewModelDelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod;
        }

        public bool CanExecute(object parameter) 
        {
            var handler = CanExecuteChanged;
            return true; 
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter) 
        {
            _executeMethod();   
        }
    }


    public class ViewModelDelegateCommand<T> : ICommand where T : class
    {
        private Action<T> _executeMethod;

        public ViewModelDelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod;
        }

        public bool CanExecute(object parameter) 
        {
            var handler = CanExecuteChanged;
            return true; 
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // A parameter that is not a T, including null, reaches the action as null, so the
            // action must handle null.
            _executeMethod(parameter as T);
        }
    }
}
