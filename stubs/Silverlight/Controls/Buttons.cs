// Stand-in for the Silverlight 5 runtime: buttons. A click (mouse up on the button, or the host's
// click) raises Click and then executes Command with CommandParameter; the command's CanExecute
// drives IsEnabled, and a disabled button does not click. A hyperlink button opens no browser: its
// click writes "browser: <url>" to the host's output. A toggle button flips IsChecked on each click.
using System.Windows.Input;

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase), new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ButtonBase), new PropertyMetadata(null, OnCommandParameterChanged));

        private bool canExecute = true;

        public event RoutedEventHandler Click;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        internal override bool CanBeEnabled
        {
            get { return canExecute; }
        }

        protected virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            ICommand command = Command;
            object parameter = CommandParameter;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        // The host's click; false when the button is disabled.
        internal bool PerformClick()
        {
            if (!IsEnabled)
            {
                return false;
            }
            OnClick();
            return true;
        }

        // The button takes the mouse press and clicks when the button is released over it.
        internal override void OnEvent(RoutedEvent routedEvent, RoutedEventArgs args)
        {
            var mouse = args as MouseButtonEventArgs;
            if (mouse == null || mouse.Handled)
            {
                return;
            }
            // Any left-button release that reaches the button clicks it, even when no press began
            // on it and the mouse was never captured. Silverlight clicks on release only after a
            // press on the button. This stub also has no ClickMode.
            if (routedEvent == MouseLeftButtonDownEvent)
            {
                mouse.Handled = true;
            }
            else if (routedEvent == MouseLeftButtonUpEvent)
            {
                mouse.Handled = true;
                PerformClick();
            }
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ButtonBase)d;
            var oldCommand = e.OldValue as ICommand;
            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= button.OnCanExecuteChanged;
            }
            var newCommand = e.NewValue as ICommand;
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += button.OnCanExecuteChanged;
            }
            button.UpdateCanExecute();
        }

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ButtonBase)d).UpdateCanExecute();
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (CheckAccess())
            {
                UpdateCanExecute();
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(UpdateCanExecute));
            }
        }

        private void UpdateCanExecute()
        {
            ICommand command = Command;
            canExecute = command == null || command.CanExecute(CommandParameter);
            UpdateIsEnabled();
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        protected override void OnClick()
        {
            OnToggle();
            base.OnClick();
        }

        /// <summary>
        /// A toggle here only ever gives true or false, as Silverlight does when IsThreeState is
        /// off, and this stub has no IsThreeState. It also raises no Checked or Unchecked event,
        /// unlike Silverlight's toggle button.
        /// </summary>
        protected virtual void OnToggle()
        {
            IsChecked = IsChecked != true;
        }
    }
}

namespace System.Windows.Controls
{
    using System.Windows.Controls.Primitives;

    public class CheckBox : ToggleButton
    {
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public static readonly DependencyProperty NavigateUriProperty =
            DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(HyperlinkButton), new PropertyMetadata(null));

        public static readonly DependencyProperty TargetNameProperty =
            DependencyProperty.Register("TargetName", typeof(string), typeof(HyperlinkButton), new PropertyMetadata(null));

        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        /// <summary>
        /// TargetName is stored but never read here. Silverlight uses it to choose the window or
        /// frame the link opens in.
        /// </summary>
        public string TargetName
        {
            get { return (string)GetValue(TargetNameProperty); }
            set { SetValue(TargetNameProperty, value); }
        }

        // Instead of opening the link in a browser window, the host shows it.
        protected override void OnClick()
        {
            base.OnClick();
            if (NavigateUri != null)
            {
                HostBridge.Write("browser: " + NavigateUri.OriginalString);
            }
        }
    }
}
