/*
 * Dialog that begins unregistering as soon as Unity injects its view model, waits for the result,
 * holds for 2.5 seconds and closes with that result as DialogResult.
 */
using System;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Unity;

namespace RenbeRia.Silverlight.Play.Logon.Views
{
    public partial class UnregisterDev2View : ChildWindow
    {
        public UnregisterDev2View()
        {
            InitializeComponent();
        }

        [Dependency]
        public UnregisterDev2ViewModel ViewModel
        {
            get { return DataContext as UnregisterDev2ViewModel; }
            // Injection through this setter is what starts unregistering.
            set { DataContext = value; unregister(); }
        }

        private async void unregister()
        {
            await ViewModel.unregOK();
            var result = ViewModel.UnregDevResult;
            await TaskEx.Delay(2500);
            DialogResult = result;
            Close();
        }

        private void OnNoSelected(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Replaces any DialogResult set earlier, including OnNoSelected's false, with the view
            // model's result.
            DialogResult = ViewModel.UnregDevResult;
            base.OnClosing(e);
        }
    }
}
