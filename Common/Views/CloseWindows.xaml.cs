/*
 * A user control that is its own data context and asks the user to confirm closing the
 * application. Its No command deactivates SecondaryRegion through Utils.DeactivateView, and its
 * Yes command does nothing. The click handler resolves DataService and ILoginService from the
 * service locator and releases the stream lock for a logged-in user. It then shows an OK/Cancel
 * prompt. Prism's KeepAlive = false attribute removes the view from its region once it is
 * deactivated.
 */
namespace RenbeRia.Silverlight.Play.Common.Views {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using RenbeRia.Silverlight.Play.Common.Utils;
    using RenbeRia.Silverlight.Play.Common.Services;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using CommonServiceLocator;

    [RegionMemberLifetime(KeepAlive = false)]
    public partial class CloseWindows : UserControl {
        /// <summary>
        /// InitializeComponent runs first, and the commands are built before DataContext is set to
        /// this, so bindings that resolve against the control find both commands already present.
        /// </summary>
        public CloseWindows() {
            InitializeComponent();
            YesCommand = new DelegateCommand(yesCommand);
            NoCommand = new DelegateCommand(noCommand);
            this.DataContext = this;
        }

        void noCommand() {
            Common.Utils.Utils.DeactivateView("SecondaryRegion");

        }

        void yesCommand() {        
        }
            
        
        public System.Windows.Input.ICommand YesCommand { get; set; }
        public System.Windows.Input.ICommand NoCommand { get; set; }

        /// <summary>
        /// Any exception from the unlock is swallowed, so the prompt still appears. The lock is
        /// released before the question is asked, so it stays released even if the user picks
        /// Cancel.
        /// </summary>
        private async void Button_Click(object sender, RoutedEventArgs e) {      
            var streamService = ServiceLocator.Current.GetInstance<Common.Services.DataService>();
            var loginService = ServiceLocator.Current.GetInstance<ILoginService>();
            if (loginService.IsUserLogged()) {
                try {
                    await streamService.UnlockStream();
                }
                catch (Exception) { }
            }
            // OK closes the application's window; Cancel leaves it open.
            if (System.Windows.MessageBox.Show("Chcesz zamknąć aplikację?", "Wyjście", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                Application.Current.MainWindow.Close();

        }
    }
}
