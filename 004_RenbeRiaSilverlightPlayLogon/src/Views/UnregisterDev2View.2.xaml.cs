using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Practices.Unity;
using RenbeRia.Silverlight.Play.Common;
using System.ComponentModel;



namespace RenbeRia.Silverlight.Play.Logon.Views
{
    public partial class UnregisterDev2View 
    {       
        

        public UnregisterDev2View()
        {
            InitializeComponent();
            
            
        }

        #region ViewModel
        /// <summary>
        /// Unity injects this after construction; it becomes the DataContext that the StatusInfo
        /// binding reads.
        /// </summary>
        [Dependency]
        public UnregisterDev2ViewModel ViewModel
        {

            get { return this.DataContext as UnregisterDev2ViewModel; }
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

            // Every close, Cancel included, reports the view model's outcome, so true means a
            // completed unregister.
            this.DialogResult = this.ViewModel.UnregDevResult;
            base.OnClosing(e);
            
        }

        
        private async void OnYesSelected(object sender, RoutedEventArgs e) 
        {
            // Disabled so the call cannot be started twice or cancelled midway.
            this.YesBtn.IsEnabled = false;
            this.NoBtn.IsEnabled = false;

            await this.ViewModel.unregOK();

            if (this.ViewModel.UnregDevResult == true) 
                {                 
                    // Keeps the success message visible for two seconds; on failure the dialog
                    // stays open showing the error.
                    await TaskEx.Delay(2000);
                    this.DialogResult = this.ViewModel.UnregDevResult;
                    this.Close();
                }

            
        }

    }
}
