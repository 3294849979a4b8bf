/*
 * Terms view that installs the Silverlight application out of the browser when the accept button
 * is clicked. The button is disabled and hidden once the app is installed or the install has
 * started. A message box shows when the app is already installed.
 */
namespace RenbeRia.Silverlight.Play.Shell.Views {
    using RenbeRia.Silverlight.Play.Common.Views;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class Regulamin : UserControl {
        public Regulamin() {
            InitializeComponent();
            if (Application.Current.InstallState == InstallState.Installed) {
                AkceptujBtn.IsEnabled = false;
                AkceptujBtn.Visibility = System.Windows.Visibility.Collapsed;
                MessageBox.Show("Aplikacja jest już zainstalowana.");
            }
        }

        private void AcceptedAndInstall(object sender, RoutedEventArgs e) {
            // Any state except NotInstalled, such as Installing or InstallFailed, stops a new
            // install. The button is hidden before Install runs, so it cannot be clicked twice.
            // Install is called from this click handler, the user-initiated event that Silverlight
            // requires for it.
            if (Application.Current.InstallState != InstallState.NotInstalled) {
                MessageBox.Show("Aplikacja jest już zainstalowana.");
                return;
            }
            AkceptujBtn.IsEnabled = false;
            AkceptujBtn.Visibility = System.Windows.Visibility.Collapsed;
            Application.Current.Install();
        }
    }
}
