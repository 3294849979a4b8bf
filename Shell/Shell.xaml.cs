/*
 * Code-behind for a user control whose DataContext is the view model Unity injects; Unity also
 * injects a controller, which is held in a private field. A key-up handler hands the Escape key to
 * the view model's CloseFullScreenCommand.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Shell.Controller;
using System.Windows.Input;
using RenbeRia.Silverlight.Play.Common.Views;

namespace RenbeRia.Silverlight.Play.Shell
{
    public partial class Shell : UserControl
    {
        [Dependency]
        public ShellViewModel ViewModel { set { DataContext = value; } }

        private MainController mainController;
        [Dependency]
        public MainController MainController
        {
            set { mainController = value; }
        }

        public Shell()
        {
            InitializeComponent();
        }

        private void Shell_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Other keys do nothing, and the command runs with a null parameter.
            if (e.Key == Key.Escape)
            {
                (this.DataContext as ShellViewModel).CloseFullScreenCommand.Execute(null);
            }
        }
    }
}
