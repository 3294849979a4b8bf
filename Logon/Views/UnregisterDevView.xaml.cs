using System;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using System.ComponentModel;



namespace RenbeRia.Silverlight.Play.Logon.Views
{
    public partial class UnregisterDevView : ChildWindow
    {


        public UnregisterDevView()
        {
            InitializeComponent();


        }

        #region ViewModel
        /// <summary>
        /// Unity injects the view model here; as DataContext it feeds the StatusInfo binding.
        /// </summary>
        [Dependency]
        public UnregisterDevViewModel ViewModel
        {

            get { return this.DataContext as UnregisterDevViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        /// <summary>
        /// Command from "Cancel" button is executed
        /// Current window is closed 
        /// </summary>
        /// <param name="sender">Sender of the event (in our case command button)</param>
        /// <param name="e">Arguments from command button</param>
        private void OnNoSelected(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {

            // Overrides whatever result was set before closing, so No and a failed attempt both
            // yield false.
            this.DialogResult = this.ViewModel.UnregDevResult;
            base.OnClosing(e);

        }


        private async void OnYesSelected(object sender, RoutedEventArgs e)
        {
            // Prevents a second call or cancelling while the request runs.
            this.YesBtn.IsEnabled = false;
            this.NoBtn.IsEnabled = false;

            await this.ViewModel.unregOK();

            if (this.ViewModel.UnregDevResult == true)
            {
                // Two seconds for the user to read the success message before the window closes.
                await TaskEx.Delay(2000);
                this.DialogResult = this.ViewModel.UnregDevResult;
                this.Close();
            }
            else
            {
                // After a failure the user may try again or close the window.
                this.YesBtn.IsEnabled = true;
                this.NoBtn.IsEnabled = true;
            }


        }

    }
}
