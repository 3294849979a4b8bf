/*
 * Drives the device unregistration step and reports it through bindable state. unregOK sets
 * StatusInfo to a progress message and awaits DataService.UnregDev. It then records success in
 * UnregDevResult and replaces the message. If the call throws, only the message changes, to an
 * error text.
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
    public class UnregisterDevViewModel : CommonViewModel
    {
        private string statusInfo;
        
        public DelegateCommand UnregOKCommand { get; set; }

        public UnregisterDevViewModel( IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService ) : base( regionManager, dataService, eventAggregator, loginService )
        {
            // Starts false, so reading it before unregOK succeeds reports no unregistration.
            this.UnregDevResult = false;
            

        }


        public async Task unregOK()
        {
            this.StatusInfo = "Trwa wylogowywanie z systemu...";
            

            try
            {
                // Any exception from this call skips both assignments below and lands in the
                // catch, so the returned task does not fault from here.
                await this.DataService.UnregDev();
                this.UnregDevResult = true;
                this.StatusInfo = "Urządzenie wylogowane poprawnie.";

            }
            catch(Exception)
            {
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
                // Notifies bindings after every assignment, even when the text is unchanged.
                base.RaisePropertyChanged(() => this.StatusInfo);
            }
        }

        
        private void unregOKFake()
        {
            
        }

        public bool UnregDevResult { get; set; }

        
       
    }
}
