// Stand-in for Prism 4 (Microsoft.Practices.Prism.Commands): the Click.Command and
// Click.CommandParameter attached properties (XAML: prism:Click.Command). On a ButtonBase, a
// click executes the command with the parameter, and the command's CanExecute drives IsEnabled.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public static class Click
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(Click), new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(Click), new PropertyMetadata(null, OnCommandParameterChanged));

        // The behaviour that joins one button to its command.
        private static readonly DependencyProperty ClickCommandBehaviorProperty =
            DependencyProperty.RegisterAttached("ClickCommandBehavior", typeof(ButtonClickCommandBehavior), typeof(Click), new PropertyMetadata(null));

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonClickCommandBehavior behavior = GetOrCreateBehavior(d);
            if (behavior != null)
            {
                behavior.Command = (ICommand)e.NewValue;
            }
        }

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonClickCommandBehavior behavior = GetOrCreateBehavior(d);
            if (behavior != null)
            {
                behavior.CommandParameter = e.NewValue;
            }
        }

        private static ButtonClickCommandBehavior GetOrCreateBehavior(DependencyObject d)
        {
            var button = d as ButtonBase;
            if (button == null)
            {
                return null;
            }
            var behavior = (ButtonClickCommandBehavior)button.GetValue(ClickCommandBehaviorProperty);
            if (behavior == null)
            {
                behavior = new ButtonClickCommandBehavior(button);
                button.SetValue(ClickCommandBehaviorProperty, behavior);
            }
            return behavior;
        }

        private class ButtonClickCommandBehavior
        {
            private readonly ButtonBase button;
            private ICommand command;
            private object commandParameter;

            public ButtonClickCommandBehavior(ButtonBase button)
            {
                this.button = button;
                button.Click += OnClick;
            }

            public ICommand Command
            {
                set
                {
                    if (command != null)
                    {
                        command.CanExecuteChanged -= OnCanExecuteChanged;
                    }
                    command = value;
                    if (command != null)
                    {
                        command.CanExecuteChanged += OnCanExecuteChanged;
                    }
                    UpdateEnabledState();
                }
            }

            public object CommandParameter
            {
                set
                {
                    commandParameter = value;
                    UpdateEnabledState();
                }
            }

            private void OnCanExecuteChanged(object sender, EventArgs e)
            {
                UpdateEnabledState();
            }

            private void UpdateEnabledState()
            {
                if (command != null)
                {
                    button.IsEnabled = command.CanExecute(commandParameter);
                }
            }

            private void OnClick(object sender, RoutedEventArgs e)
            {
                if (command != null && command.CanExecute(commandParameter))
                {
                    command.Execute(commandParameter);
                }
            }
        }
    }
}
