/*
 * Backs a view offering four package categories, exposing each category's code, four notifying
 * flags that SetData switches on together, and two commands. SelectPackage turns the selected
 * string into a category through Package.GetPackageIdentifier and builds a MyHyperLink from the
 * string that links holds for that category. Exit deactivates the view in SecondaryRegion. The
 * navigation callbacks do nothing, and IsNavigationTarget and KeepAlive both return false, so each
 * navigation gets a new instance and none is retained.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    public class AllPackagesViewModel : CommonViewModel, INavigationAware, IRegionMemberLifetime
    {

        public AllPackagesViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator,
            ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            // links holds only the four categories added here, so any other category reaching
            // selectPackage makes the dictionary indexer throw KeyNotFoundException.
            links = new Dictionary<PACKAGE_CATEGORY, string>();
            links.Add(PACKAGE_CATEGORY.BASIC, ValsaToData.BASIC_ADR);
            links.Add(PACKAGE_CATEGORY.EXTENDED, ValsaToData.EXTENDED_ADR);
            links.Add(PACKAGE_CATEGORY.FULL, ValsaToData.FULL_ADR);
            links.Add(PACKAGE_CATEGORY.XXX, ValsaToData.XXX_ADR);
            this.SelectPackage = new DelegateCommand<String>(selectPackage);
            Exit = new DelegateCommand(exit);
        }

        private void selectPackage(String selected)
        {
            // The selected string is mapped to a category, that category picks its string from
            // links, and that string goes to the MyHyperLink constructor; the created object is
            // not stored.
            new MyHyperLink(links[Package.GetPackageIdentifier(selected)]);

        }


        public ICommand Exit { get; set; }

        private void exit()
        {
            // Because KeepAlive returns false, Prism's region lifetime behaviour removes a
            // deactivated view from its region, so this instance is discarded after exit.
            Utils.Utils.DeactivateView("SecondaryRegion");
        }

        public ICommand SelectPackage { get; set; }

        /// <summary>
        /// These four getters call Package.GetPackageCode on every read and never raise
        /// PropertyChanged, so a binding reads them only when it is evaluated.
        /// </summary>
        public String PackageBasic
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.BASIC);
            }
        }

        public String PackageExtended
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.EXTENDED);
            }
        }

        public String PackageFull
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.FULL);
            }
        }

        public String PackageSpecial
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.XXX);
            }
        }

        private Dictionary<PACKAGE_CATEGORY, String> links;

        private bool inBasicPackage;
        public bool InBasicPackage
        {
            get { return inBasicPackage; }
            set
            {
                inBasicPackage = value;
                RaisePropertyChanged(() => InBasicPackage);
            }
        }

        private bool inExtendedPackage;
        public bool InExtendedPackage
        {
            get { return inExtendedPackage; }
            set
            {
                inExtendedPackage = value;
                RaisePropertyChanged(() => InExtendedPackage);
            }
        }

        private bool inFullPackage;
        public bool InFullPackage
        {
            get { return inFullPackage; }
            set
            {
                inFullPackage = value;
                RaisePropertyChanged(() => InFullPackage);
            }
        }

        private bool inSpecialPackage;
        public bool InSpecialPackage
        {
            get { return inSpecialPackage; }
            set
            {
                inSpecialPackage = value;
                RaisePropertyChanged(() => InSpecialPackage);
            }
        }

        #region INavigationAware Members

        /// <summary>
        /// Returning false stops Prism from reusing this instance when the same view is navigated
        /// to again; a new view and view model are created instead.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        String SelectedPackageCode;

        Package selectedPackage;
        public Package SelectedPackage
        {
            get { return selectedPackage; }
            set
            {
                // Assigning the instance already held raises no notification; only a different
                // reference, including null, fires PropertyChanged.
                if (selectedPackage != value)
                {
                    selectedPackage = value;
                    RaisePropertyChanged(() => SelectedPackage);
                }
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        #endregion


        /// <summary>
        /// Each setter raises its own PropertyChanged, so bound views receive four separate
        /// notifications, even for flags that were already true.
        /// </summary>
        internal void SetData()
        {
            InBasicPackage = true;
            InExtendedPackage = true;
            InFullPackage = true;
            InSpecialPackage = true;
        }

        /// <summary>
        /// Read by Prism when the view is deactivated; false means the region drops the view rather
        /// than caching it.
        /// </summary>
        public bool KeepAlive
        {
            get { return false; }
        }
    }

}
