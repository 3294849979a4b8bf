/*
 * Drives the package overview page. It maps each package category to a purchase link, opens that
 * link when SelectPackage fires with a package code, and sets flags for the packages included by a
 * given code. The code arrives as the SelectedCode navigation parameter in OnNavigatedTo but is
 * only read when the view's Loaded handler calls SetData. Navigation therefore has to happen
 * before the view loads for the flags to match the code.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.Collections.Generic;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    public class Z2PageViewModel : CommonViewModel, INavigationAware
    {

        #region Fields

        /// <summary>
        /// Raw code from navigation; SetData converts it into a category.
        /// </summary>
        private string SelectedPackageCode;
        private List<string> userAllowedPackageCodes;

        #endregion // Fields

        #region createins
        /// <summary>
        /// One purchase address per category; selectPackage needs its code to map to one of these
        /// four keys.
        /// </summary>
        private Dictionary<PACKAGE_CATEGORY, string> links;
        #endregion
        public Z2PageViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
            //fill buy links
            links = new Dictionary<PACKAGE_CATEGORY, string>() {
                { PACKAGE_CATEGORY.BASIC, ValsaToData.BASIC_ADR },
                { PACKAGE_CATEGORY.EXTENDED, ValsaToData.EXTENDED_ADR },
                { PACKAGE_CATEGORY.FULL, ValsaToData.FULL_ADR },
                { PACKAGE_CATEGORY.XXX, ValsaToData.XXX_ADR } 
            };

            SelectPackage = new DelegateCommand<string>(selectPackage);

            Exit = new DelegateCommand(exit);
        }

        /// <summary>
        /// The command parameter is a package code; it is turned into a category to choose the
        /// link, which is passed to a MyHyperLink whose instance is not kept.
        /// </summary>
        private void selectPackage(string selected) {
            var link = this.links[Package.GetPackageIdentifier(selected)];
            new MyHyperLink(link);
        }

        public ICommand Exit { get; set; }

        private void exit()
        {
            Common.Utils.Utils.DeactivateView("SecondaryRegion");
        }


        public ICommand SelectPackage { get; set; }



        /// <summary>
        /// Each of these four read-only properties returns the code Package gives one category, so
        /// the view can bind to them.
        /// </summary>
        public string PackageBasic
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.BASIC);
            }
        }

        public string PackageExtended
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.EXTENDED);
            }
        }

        public string PackageFull
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.FULL);
            }
        }

        public string PackageSpecial
        {
            get
            {
                return Package.GetPackageCode(PACKAGE_CATEGORY.XXX);
            }
        }

        private bool inBasicPackage;
        /// <summary>
        /// SetData only ever sets these flags to true, so a new instance starts with all four false
        /// and nothing resets them.
        /// </summary>
        public bool InBasicPackage {
            get { return inBasicPackage; }
            set { inBasicPackage = value;
                RaisePropertyChanged(() => InBasicPackage);
            }
        }
        private bool inExtendedPackage;
        public bool InExtendedPackage
        {
            get { return inExtendedPackage; }
            set { inExtendedPackage = value;
                RaisePropertyChanged(() => InExtendedPackage);
            }
        }
        private bool inFullPackage;
        public bool InFullPackage
        {
            get { return inFullPackage; }
            set { inFullPackage = value;
                RaisePropertyChanged(() => InFullPackage);
            }
        }
        private bool inSpecialPackage;
        public bool InSpecialPackage
        {
            get { return inSpecialPackage; }
            set { inSpecialPackage = value;
                RaisePropertyChanged(() => InSpecialPackage);
            }
        }
        
        #region INavigationAware Members

        /// <summary>
        /// False means each navigation builds a new view and view model rather than reusing this
        /// one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion

        private Package selectedPackage;
        public Package SelectedPackage
        {
            get { return selectedPackage; }
            set
            {
                // Notification is raised only when the reference actually changes.
                if (selectedPackage != value)
                {
                    selectedPackage = value;
                    RaisePropertyChanged(() => SelectedPackage);
                }
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Only stores the code; the flags are computed later, when SetData runs.
            SelectedPackageCode = navigationContext.Parameters["SelectedCode"];
        }

        /// <summary>
        /// Turns the stored code into the In*Package flags: the XXX category sets all four, NONE
        /// sets none, and any other category sets one flag for each matching code included by the
        /// selected one.
        /// </summary>
        internal void SetData()
        {
            var selectedPackageCategory = Package.GetPackageIdentifier(SelectedPackageCode);
            switch (selectedPackageCategory)
            {
                case PACKAGE_CATEGORY.XXX:
                    // Chained assignment sets all four flags to true, and each setter raises its
                    // own change notification.
                    InBasicPackage = InExtendedPackage = InFullPackage = InSpecialPackage = true;
                    break;
                // No code (BuyProcessController sends an empty one) marks no package.
                case PACKAGE_CATEGORY.NONE:
                    break;
                default:
                    // For example, if the included codes contain TV_303 and TV_304, Basic and
                    // Extended become true while Full and Special stay false.
                    var allOwnedPackages = Package.GetAllIncludedCodesForCode(SelectedPackageCode);
                    if (allOwnedPackages.Contains("TV_303"))
                        InBasicPackage = true;

                    if (allOwnedPackages.Contains("TV_304"))
                        InExtendedPackage = true;

                    if (allOwnedPackages.Contains("TV_305"))
                        InFullPackage = true;

                    if (allOwnedPackages.Contains("TV_XXX"))
                        InSpecialPackage = true;
                    break;
            }
        }

        public bool KeepAlive
        {
            get { return false; }
        }
    }
}
