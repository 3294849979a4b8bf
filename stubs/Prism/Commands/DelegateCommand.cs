// Stand-in for Prism 4 (Microsoft.Practices.Prism.Commands): DelegateCommand and DelegateCommand<T>,
// ICommands that call the view model's delegates. RaiseCanExecuteChanged raises CanExecuteChanged
// on the UI thread (posted to the dispatcher when called from another thread).
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        /// <summary>
        /// Handlers are held strongly in this stub, whereas Prism 4 keeps CanExecuteChanged
        /// subscribers through weak references, so a subscribed control here stays reachable until
        /// it unsubscribes.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged()
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(OnCanExecuteChanged));
                return;
            }
            OnCanExecuteChanged();
        }

        private void OnCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action executeMethod;
        private readonly Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public override bool CanExecute(object parameter)
        {
            return canExecuteMethod == null || canExecuteMethod();
        }

        public override void Execute(object parameter)
        {
            executeMethod();
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// Prism 4 throws InvalidCastException here when T is a non-nullable value type; this stub
        /// accepts any T and passes default(T) for a null parameter.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public override bool CanExecute(object parameter)
        {
            return canExecuteMethod == null || canExecuteMethod(Convert(parameter));
        }

        public override void Execute(object parameter)
        {
            executeMethod(Convert(parameter));
        }

        // A missing parameter is default(T); anything else must be a T.
        private static T Convert(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
