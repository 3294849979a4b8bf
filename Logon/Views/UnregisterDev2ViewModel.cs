/*
 * Runs device unregistration through the shared DataService and exposes its progress and outcome
 * for binding. unregOK first shows a status message, then awaits DataService.UnregDev. If that
 * call returns without throwing, it sets UnregDevResult to true and shows a success message. On
 * any exception it shows a failure message instead.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Services;


namespace RenbeRia.Silverlight.Play.Logon.Views
{
    public class UnregisterDev2ViewModel : CommonViewModel
    {
        private string statusInfo;
        
        public DelegateCommand UnregOKCommand { get; set; }

        public UnregisterDev2ViewModel( IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService ) : base( regionManager, dataService, eventAggregator, loginService )
        {
            // Stays false until a call to unregOK succeeds, and a failed attempt leaves it false.
            this.UnregDevResult = false;
            

        }


        public async Task unregOK()
        {
            this.StatusInfo = "Trwa wylogowywanie z systemu...";
            

            try
            {
                await this.DataService.UnregDev();
                // Set before the success message, so a handler reacting to that StatusInfo change
                // already sees true.
                this.UnregDevResult = true;
                this.StatusInfo = "Urządzenie wylogowane poprawnie.";

            }
            catch(Exception)
            {
                // The exception is swallowed here, so callers check UnregDevResult instead of
                // catching.
                this.StatusInfo = "Wystąpił błąd. Spróbuj ponownie później.";

            }

            
                        
        }
               
        public string StatusInfo
        {
            get
            {


                return this.statusInfo;
            }
            set
            {
                this.statusInfo = value;
                base.RaisePropertyChanged(() => this.StatusInfo);
            }
        }

        
        private void unregOKFake()
        {
            
        }

        public bool UnregDevResult { get; set; }

        
       
    }
}
