/*
 * Builds the display state for one package in the package list. PacketViewModel reads a Package
 * once in its constructor to derive its category, comma-decimal price, promotion texts for some
 * categories and, except for DATA packages, the live channels it covers. refreshState later marks
 * whether the logged-in user already owns it, and the ActivatePackage command navigates the
 * secondary region to a page chosen by category. Services come from the service locator at call
 * time, so DataService and ILoginService must be registered before an instance is built or
 * refreshed. PacketDescriptionViewModel formats one description line around an optional number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using RenbeRia.Silverlight.Play.Common.Extensions.Prism.RegionManager;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using Wintellect.Sterling.Indexes;
using RenbeRia.Silverlight.Play.Common.BuyProcess.View;
using System.Windows.Media;

namespace Play.PagedScreens.ViewModel
{
    public class PacketDescriptionViewModel
    {
        private string _descriptionFormatValue = "{0}";
        public string Description { get; set; }
        /// <summary>
        /// Fills the format with DescriptionValue only when that value is positive: the format "{0}
        /// channels" with value 40 gives "40 channels", while with 0 the raw format, placeholder
        /// included, is returned.
        /// </summary>
        public string DescriptionFormatValue
        {
            get
            {
                if (DescriptionValue > 0)
                    return String.Format(_descriptionFormatValue, DescriptionValue);
                return _descriptionFormatValue;
            }
            set { _descriptionFormatValue = value; }
        }

        public int DescriptionValue { get; set; }
    }

    public class PacketViewModel : NotificationObject
    {
        private bool _status;
        private bool _selected;
        private SolidColorBrush _titleBackground;
        private SolidColorBrush _titleBorder;
        /// <summary>
        /// Starts true, meaning the package is offered for activation, until refreshState finds
        /// that the logged-in user already owns it.
        /// </summary>
        private bool isPackageActive = true;
        private string packetPromotion = string.Empty;
        private string packetPromotionExtended = string.Empty;
        /// <summary>
        /// Source package, passed along with the navigation request; it stays null for the designer
        /// instance.
        /// </summary>
        private Package package;
        private bool isPackageData;

        public string PacketName { get; set; }
        /// <summary>
        /// Holds the package category, not its raw code; Package.GetPackageCode turns it back into
        /// a code for lookups and navigation.
        /// </summary>
        public PACKAGE_CATEGORY PackageCode { get; set; }
        public ObservableCollection<ChannelInfo> Channels { get; set; }

        public bool IsPackageActive
        {
            get { return isPackageActive; }
            set
            {
                isPackageActive = value;
                RaisePropertyChanged(() => IsPackageActive);

            }
        }
        public bool IsPackageData
        {
            get { return isPackageData; }
            set
            {
                isPackageData = value;
                RaisePropertyChanged(() => IsPackageData);

            }
        }

        /// <summary>
        /// Designer constructor: outside the design tool it sets only the command and leaves the
        /// instance without a package.
        /// </summary>
        public PacketViewModel()
        {
            bool isInDesignMode = DesignerProperties.IsInDesignTool;
            ActivatePackage = new DelegateCommand(this.activatePackage);
            if (isInDesignMode)
            {
                LoadDesignTimeData();



            }


        }
        /// <summary>
        /// The package must not be null, because its name, price and description are read directly.
        /// </summary>
        public PacketViewModel(Package package)
        {

            this.package = package;
            ActivatePackage = new DelegateCommand(this.activatePackage);
            PacketName = package.name;

            PackageCode = package.GetPackageIdentifier();

            // Dots become commas, so "24.99" becomes "24,99".
            PacketPrice = package.price.Replace(".", ",");
            PacketPricePeriod = "zł/miesiąc";
            // Only DATA and BASIC get promotion text, and DATA reuses the short text as the
            // extended one; every other category keeps the empty strings from the field
            // initialisers.
            if (PackageCode == PACKAGE_CATEGORY.DATA)
            {
                PacketPromotion = "Promocja! Obniżono z 19,99 zł!";
                this.packetPromotionExtended = PacketPromotion;
            }
            if (PackageCode == PACKAGE_CATEGORY.BASIC)
            {
                PacketPromotion = "Pierwszy miesiąc gratis!";
                PacketPromotionExtended = "Pierwszy miesiąc GRATIS (przy pierwszym uruchomieniu Pakietu TV Podstawowy).";
            }
            PacketPricePrefix = "";

            Description = package.description;

            // DATA packages get no channel list, so ChannelsImagesIcons stays null and
            // ChannelListVisibility reports Collapsed for them.
            if (PackageCode != PACKAGE_CATEGORY.DATA)
            {
                var dataService = ServiceLocator.Current.GetInstance<DataService>();
                var dispObjects = dataService.GetDisplayObjectsForType(ContentType.LIVE);
                // Converts the category back to a code, expands it to every code allowed under it,
                // and keeps the live display objects whose PacketCode is in that set. With allowed
                // codes {A, B} and live objects coded A, C, B, the first and third objects are
                // kept.
                var codesObjectInPackage = Package.GetAllAllowedCodesForCode(Package.GetPackageCode(this.PackageCode));
                var objectsInPackage = dispObjects.Where((dispObj) => codesObjectInPackage.Contains(dispObj.PacketCode));
                this.ChannelsImagesIcons = new ObservableCollection<DisplayObject>(objectsInPackage);
            }
        }
        /// <summary>
        /// Recomputes IsPackageActive from the login state: a logged-out user always sees the
        /// package as active, and a logged-in user sees it as inactive when any of their own
        /// package codes maps to this package's category. Both services are resolved on every call.
        /// </summary>
        public void refreshState()
        {
            ILoginService loginService = ServiceLocator.Current.GetInstance<ILoginService>();
            if (loginService.IsUserLogged())
            {
                DataService dataService = ServiceLocator.Current.GetInstance<DataService>();
                var allCodes = dataService.GetUserOrginalPackageCodes();

                // The comparison is by category, so any user code that maps to the same category
                // counts as owning this package.
                var packIds = allCodes.Select(code => Package.GetPackageIdentifier(code));
                if (packIds.Contains(this.PackageCode))
                {
                    this.IsPackageActive = false;//jesli pakiet zawiera sie w allcodes oznacza to, ze user go kupil
                }
                else
                    this.IsPackageActive = true;

            }
            else
                this.IsPackageActive = true;
        }
        private void checkAndSetInfoIfPackageData()
        {
            if (PackageCode == PACKAGE_CATEGORY.DATA)
            {
                this.IsPackageData = true;
            }
            else
                this.IsPackageData = false;
        }
        private ObservableCollection<DisplayObject> channelsImagesIcons;
        public ObservableCollection<DisplayObject> ChannelsImagesIcons
        {
            get { return channelsImagesIcons; }
            set { channelsImagesIcons = value; RaisePropertyChanged(() => ChannelsImagesIcons); }
        }
        public DelegateCommand ActivatePackage { get; set; }
        /// <summary>
        /// Navigates SecondaryRegion to Plus18Page for XXX packages and to Z3Page for every other
        /// category; the two tests are complementary, so exactly one navigation runs per call.
        /// </summary>
        private void activatePackage()
        {
            StringBuilder navString = new StringBuilder();

            if (PackageCode != PACKAGE_CATEGORY.XXX)
            {
                navString.Append("Z3Page");
                // UriQuery renders as a query string starting with "?", which gives a relative URI
                // of the form Z3Page?SelectedCode= followed by the package code.
                var query = new UriQuery { { "SelectedCode", Package.GetPackageCode(this.PackageCode) } };
                navString.Append(query);
                var uri = new Uri(navString.ToString(), UriKind.Relative);
                ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("SecondaryRegion", uri, package);

            }
            if (PackageCode == PACKAGE_CATEGORY.XXX)
            {
                navString.Append("Plus18Page");
                var query = new UriQuery();
                query.Add("SelectedCode", Package.GetPackageCode(this.PackageCode));
                navString.Append(query);
                var uri = new Uri(navString.ToString(), UriKind.Relative);
                ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("SecondaryRegion", uri, package);
            }
        }
        /// <summary>
        /// Visible whenever a channel collection exists, even an empty one; the value is computed
        /// on each read and raises no notification of its own.
        /// </summary>
        public Visibility ChannelListVisibility
        {
            get
            {
                if (this.ChannelsImagesIcons != null)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        public SolidColorBrush TitleBackground
        {
            get { return _titleBackground; }
            set
            {
                _titleBackground = value;
                RaisePropertyChanged(() => TitleBackground);
            }
        }

        public SolidColorBrush TitleBorder
        {
            get
            {
                return _titleBorder;
            }
            set
            {
                _titleBorder = value;
                RaisePropertyChanged(() => TitleBorder);
            }
        }


        /// <summary>
        /// The getter always looks up the brush from PackageCode, while the setter ignores the
        /// assigned value and only raises change notification so that bindings re-read the lookup.
        /// </summary>
        public SolidColorBrush PacketNameColor
        {
            get
            {
                return PackageColors.GetPacketNameColor(this.PackageCode);
            }
            set
            {
                RaisePropertyChanged(() => PacketNameColor);
            }
        }
        public string PacketPrice { get; set; }
        public string PacketPromotion
        {
            get { return packetPromotion; }
            set
            {
                packetPromotion = value;
                RaisePropertyChanged(() => PacketPromotion);
            }
        }
        public string PacketPromotionExtended
        {
            get { return packetPromotionExtended; }
            set
            {
                packetPromotionExtended = value;
                RaisePropertyChanged(() => PacketPromotionExtended);
            }
        }

        public string PacketPricePeriod { get; set; }
        public string PacketPricePrefix { get; set; }

        public List<PacketDescriptionViewModel> Descriptions { get; set; }

        public DelegateCommand<PacketViewModel> SelectedCommand { get; set; }
        public string Description { get; set; }


        /// <summary>
        /// StatusMessage and IfStatusFalse are computed from Status, so their notifications are
        /// raised here too, which lets bindings refresh.
        /// </summary>
        public bool Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
                RaisePropertyChanged(() => StatusMessage);
                RaisePropertyChanged(() => IfStatusFalse);

            }
        }
        public string StatusMessage
        {
            get
            {
                return Status ? "Status: Aktywny" : "Status: Nieaktywny";
            }
        }
        public Visibility IfStatusFalse
        {
            get
            {
                return Status ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Fills in sample values so the designer shows a populated entry; the brush assigned to
        /// PacketNameColor is discarded by its setter.
        /// </summary>
        private void LoadDesignTimeData()
        {

            SolidColorBrush defaultButton = new SolidColorBrush(Color.FromArgb(236, 236, 236, 236));
            SolidColorBrush titleRectangleProps = new SolidColorBrush(Color.FromArgb(236, 236, 236, 236));
            PacketName = "PAKIET TV PEŁNY";
            PacketNameColor = new SolidColorBrush(new System.Windows.Media.Color() { A = 255, R = 59, G = 154, B = 18 }); ;
            PacketPrice = "34,99";
            PacketPricePeriod = "zł/miesiąc";
            PacketPricePrefix = "";
            PacketPromotion = "Promocja! Obniżono z 19,99 zł!";

            Description = "Nielimitowana transmisja danych podczas oglądania materiałów video serwis.example poprzez sieć komórkową 3G.";

            Status = false;
            TitleBackground = titleRectangleProps;
            TitleBorder = defaultButton;
        }

    }
    public class ChannelInfo
    {
        public string Name { get; set; }
        public string Image { get; set; }

    }


}
