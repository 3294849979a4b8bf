/*
 * Drives a page shown in the "SecondaryRegion" Prism region. When navigated to, it stores the
 * "SelectedCode" query value and a Package fetched through GetData on RegionManager. Begin then
 * navigates the same region to Z3Page, carrying both values on. Exit deactivates the region's
 * view. OnNavigatedTo must run before Begin, or the code is still empty and the package null.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Extensions.Prism.RegionManager;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.Text;

namespace Play.PagedScreens
{
    public class Plus18PageViewModel : CommonViewModel, INavigationAware
    {
        /// <summary>
        /// Filled in OnNavigatedTo and forwarded unchanged as navigation data in gotoNextPage.
        /// </summary>
        Package package;
        string selectedCode = string.Empty;
        public Plus18PageViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) :
            base(regionManager, dataService, eventAggregator, loginService)
        {
            Exit = new DelegateCommand(exit);
            Begin = new DelegateCommand<string>(begin);
        }
        public ICommand Begin { get; set; }
        void begin(string obj)
        {
            gotoNextPage();
        }
        void gotoNextPage()
        {
            
            StringBuilder sb = new StringBuilder();
            sb.Append("Z3Page");
            // UriQuery prints as a query string, so a code of "A1" gives "Z3Page?SelectedCode=A1".
            UriQuery uriParams = new UriQuery { {"SelectedCode",selectedCode} };
            sb.Append(uriParams);
            Uri uriForNavigation = new Uri(sb.ToString(), UriKind.Relative);
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // The Package goes as separate navigation data, not in the query string.
            regionManager.RequestNavigate("SecondaryRegion", uriForNavigation, package);
            
            
        }
        public ICommand Exit { get; set; }

        void exit()
        {
            Utils.DeactivateView("SecondaryRegion");
        }
        public String Day { get; set; }

        public String Month { get; set; }

        public String Year { get; set; }


        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false makes Prism build a new instance on each navigation instead of
            // reusing this one.
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Indexing a missing key leaves selectedCode null, not empty.
            selectedCode = navigationContext.Parameters["SelectedCode"];
            package = RegionManager.GetData() as Package;
            
        }
    }

    
}
