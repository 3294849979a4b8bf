using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    /// <summary>
    /// Last page of a successful SMS activation; Z4PageViewModel shows it once
    /// ActivatePackageStep2 has returned without an error.
    /// </summary>
    public class Z6PageViewModel : CommonViewModel
    {
        public Z6PageViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
            Exit = new DelegateCommand(exit);
        }

        public ICommand Exit { get; set; }

        private void exit()
        {
            Common.Utils.Utils.DeactivateView("SecondaryRegion");
        }
    }
}
