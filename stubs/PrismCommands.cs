// Stand-in for Prism's DelegateCommand (not served by any registry): ICommand wrappers around an
// Action. CanExecute is always true; Execute converts the command parameter to T and runs the action.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _action;

        public DelegateCommand(Action action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action();
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _action;

        public DelegateCommand(Action<T> action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(Convert(parameter));
        }

        // null -> default(T); a T passes as is; an enum (or nullable enum) given as a string,
        // e.g. XAML CommandParameter="Up", is parsed on the underlying enum type.
        private static T Convert(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is T)
            {
                return (T)parameter;
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum && parameter is string)
            {
                return (T)Enum.Parse(type, (string)parameter);
            }
            return (T)parameter;
        }
    }
}
