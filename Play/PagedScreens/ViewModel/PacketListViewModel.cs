/*
 * Drives a Prism list screen of TV packages: it fills a collection of PacketViewModel items and
 * tracks at most one selected packet. It switches VisualState between "NormalVisualState" and
 * "DetailsVisualState". On navigation it reads a "SelectedCode" parameter, fetches packages from
 * DataService once, and orders them into five fixed categories. It then preselects the matching
 * packet through the same toggle handler that each packet's SelectedCommand calls. Because Prism
 * reuses this instance, the selection, colours and cached list carry over between visits. A
 * parameterless constructor fills the list with random sample packets instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Play.PagedScreens.ViewModel
{
    public class PacketListViewModel : NotificationObject, INavigationAware
    {
        /// <summary>
        /// Mockups Package Color Codes (Activity Diagram)
        /// </summary>
        private static readonly SolidColorBrush SelectedBorder = 
            new SolidColorBrush(Color.FromArgb(255, 89, 57, 138));
        /// <summary>
        /// The selected title gets an opaque white background, and its border uses the same ARGB as
        /// the FULL packet's name colour below.
        /// </summary>
        private static readonly SolidColorBrush SelectedBackground = 
            new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        /// <summary>
        /// The deselected border and background share one semi-transparent grey (alpha 236 of 255),
        /// so a deselected title shows no separate border colour.
        /// </summary>
        private static readonly SolidColorBrush DeselectedBorder = 
            new SolidColorBrush(Color.FromArgb(236, 236, 236, 236));
        private static readonly SolidColorBrush DeselectedBackground = 
            new SolidColorBrush(Color.FromArgb(236, 236, 236, 236));

        private IRegionManager regionManager;

        private DataService dataService;

        /// <summary>
        /// Holds the last list that loaded successfully; null makes the next OnNavigatedTo call the
        /// service again.
        /// </summary>
        private List<Package> packageList = null;

        private IUnityContainer container;

        private ObservableCollection<PacketViewModel> _packets;

        /// <summary>
        /// Holds the name of the view state bound by the view; this class only sets
        /// "NormalVisualState" or "DetailsVisualState".
        /// </summary>
        private string _visualState;

        private PacketViewModel _selectedPacket;

        private bool isActiveOnDetails;

        /// <summary>
        /// Holds the category parsed from the navigation parameter, which OnNavigatedTo compares
        /// against each PackageCode.
        /// </summary>
        private PACKAGE_CATEGORY codeSelectedOnEntry;

        /// <summary>
        /// Fills Packets at once with LoadMockupsData's five sample packets, so the view has
        /// content without any service call.
        /// </summary>
        public PacketListViewModel()
        {
            _packets = new ObservableCollection<PacketViewModel>();
            LoadMockupsData();
            Exit = new DelegateCommand(exit);
            // VisualState is still null here, so bound views read a null initial state.
            RaisePropertyChanged(() => VisualState);

        }

        /// <summary>
        /// This constructor takes the Unity container: Packets starts empty and is filled by
        /// LoadData on the first OnNavigatedTo that loads successfully.
        /// </summary>
        public PacketListViewModel(IUnityContainer container)
        {
            _packets = new ObservableCollection<PacketViewModel>();
            this.container = container;
            Exit = new DelegateCommand(exit);
            RaisePropertyChanged(() => VisualState);
        }

        /// <summary>
        /// Unity sets this after construction, so neither constructor can use it; goToErrorPage
        /// navigates through it.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager
        {
            get { return regionManager; }
            set { regionManager = value; }
        }

        /// <summary>
        /// Unity injects this the same way; OnNavigatedTo calls GetPackageList on it.
        /// </summary>
        [Dependency]
        public DataService DataService
        {
            set { dataService = value; }
            get { return dataService; }
        }

        /// <summary>
        /// Raises a change on every set, even when the value is the same, unlike VisualState.
        /// </summary>
        public PacketViewModel SelectedPacket
        {
            get { return _selectedPacket; }
            set
            {
                _selectedPacket = value;
                RaisePropertyChanged(() => SelectedPacket);
            }
        }

        public string VisualState
        {
            get { return _visualState; }
            set
            {
                // Equal values return early, so setting the same state again raises no
                // notification.
                if (_visualState == value)
                {
                    return;
                }
                _visualState = value;
                RaisePropertyChanged(() => VisualState);
            }
        }

        public ObservableCollection<PacketViewModel> Packets
        {
            get { return _packets; }
            // Assigning a new collection raises the Packets change, so bindings pick up the new
            // instance. LoadMockupsData and LoadData both replace the collection instead of
            // clearing it.
            set { _packets = value; RaisePropertyChanged(() => Packets);}
        }

        /// <summary>
        /// Builds five sample packets in the order BASIC, EXTENDED, FULL, XXX, DATA, the same order
        /// LoadData produces. Each has fixed Polish labels and prices, its own selection command
        /// and deselected title brushes. Only the first has Status true.
        /// </summary>
        public void LoadMockupsData()
        {
            Packets = new ObservableCollection<PacketViewModel>();
            Packets.Add(new PacketViewModel
            {
                PacketName = "PAKIET TV PODSTAWOWY",
                PackageCode = PACKAGE_CATEGORY.BASIC,
                PacketNameColor = new SolidColorBrush(new Color { A = 255, R = 59, G = 154, B = 18 }),
                PacketPrice = "14,99",
                PacketPricePeriod = "zł/miesiąc",
                PacketPricePrefix = "",
                Description = "Lorem ipsum dolor sit amet enim. Etiam ullamcorper. Suspendisse a pellentesque dui, non felis. Maecenas malesuada elit lectus felis, malesuada ultricies. Curabitur et ligula. Ut molestie a, ultricies porta urna. Suspendisse a pellentesque dui, non felis. ",
                Descriptions = new List<PacketDescriptionViewModel>
                {
                    new PacketDescriptionViewModel() { 
                        Description = "Główny benefit pakietu",
                        DescriptionValue = 30,
                        DescriptionFormatValue = "Dostęp do {0} kanałów"
                    },
                    new PacketDescriptionViewModel() { 
                        Description = "Dostęp do VOD",
                        DescriptionFormatValue = "Bezpłatny"
                    }
                },
                Status = true,
                SelectedCommand = new DelegateCommand<PacketViewModel>(ExecuteSelectedCommand, CanExecuteSelectedCommand),
                TitleBackground = DeselectedBackground,
                TitleBorder = DeselectedBorder
            });

            Packets.Add(new PacketViewModel
            {
                PacketName = "PAKIET TV ROZSZERZONY",
                PackageCode = PACKAGE_CATEGORY.EXTENDED,
                PacketNameColor = new SolidColorBrush(new Color { A = 255, R = 0, G = 153, B = 203 }),
                PacketPrice = "24,99",
                PacketPricePeriod = "zł/miesiąc",
                PacketPricePrefix = "",
                Description = "Lorem ipsum dolor sit amet enim. Etiam ullamcorper. Suspendisse a pellentesque dui, non felis. Maecenas malesuada elit lectus felis, malesuada ultricies. Curabitur et ligula. Ut molestie a, ultricies porta urna. Suspendisse a pellentesque dui, non felis. ",
                Descriptions = new List<PacketDescriptionViewModel>
                {
                    new PacketDescriptionViewModel() { 
                        Description = "Główny benefit pakietu",
                        DescriptionValue = 40,
                        DescriptionFormatValue = "Dostęp do {0} kanałów"
                    },
                    new PacketDescriptionViewModel() { 
                        Description = "Dostęp do VOD",
                        DescriptionFormatValue = "Bezpłatny"
                    },
                    new PacketDescriptionViewModel() { 
                        Description = "Dostęp do VOD",
                        DescriptionFormatValue = "Bezpłatny"
                    }
                },
                Status = false,
                SelectedCommand = new DelegateCommand<PacketViewModel>(ExecuteSelectedCommand, CanExecuteSelectedCommand),
                TitleBackground = DeselectedBackground,
                TitleBorder = DeselectedBorder
            });

            Packets.Add(new PacketViewModel
            {
                PacketName = "PAKIET TV PEŁNY",
                PackageCode = PACKAGE_CATEGORY.FULL,
                PacketNameColor = new SolidColorBrush(new Color { A = 255, R = 89, G = 57, B = 138 }),
                PacketPrice = "34,99",
                PacketPricePeriod = "zł/miesiąc",
                PacketPricePrefix = "",
                Description = "Lorem ipsum dolor sit amet enim. Etiam ullamcorper. Suspendisse a pellentesque dui, non felis. Maecenas malesuada elit lectus felis, malesuada ultricies. Curabitur et ligula. Ut molestie a, ultricies porta urna. Suspendisse a pellentesque dui, non felis. ",
                Descriptions = new List<PacketDescriptionViewModel>
                {
                    new PacketDescriptionViewModel() { 
                        Description = "Główny benefit pakietu",
                        DescriptionValue = 50,
                        DescriptionFormatValue = "Dostęp do {0} kanałów"
                    },
                    new PacketDescriptionViewModel() { 
                        Description = "Dostęp do VOD",
                        DescriptionFormatValue = "Bezpłatny"
                    },
                    new PacketDescriptionViewModel() { 
                        Description = "Dostęp do VOD",
                        DescriptionFormatValue = "Bezpłatny"
                    }
                },
                Status = false,
                SelectedCommand = new DelegateCommand<PacketViewModel>(ExecuteSelectedCommand, CanExecuteSelectedCommand),
                TitleBackground = DeselectedBackground,
                TitleBorder = DeselectedBorder
            });

            Packets.Add(new PacketViewModel
            {
                PacketName = "PAKIET TV SPECJALNY",
                PackageCode = PACKAGE_CATEGORY.XXX,
                PacketNameColor = new SolidColorBrush(new Color { A = 255, R = 217, G = 7, B = 7 }),
                PacketPrice = "19,99",
                PacketPricePeriod = "zł/miesiąc",
                PacketPricePrefix = "",
                Description = "Lorem ipsum dolor sit amet enim. Etiam ullamcorper. Suspendisse a pellentesque dui, non felis. Maecenas malesuada elit lectus felis, malesuada ultricies. Curabitur et ligula. Ut molestie a, ultricies porta urna. Suspendisse a pellentesque dui, non felis. ",
                Descriptions = new List<PacketDescriptionViewModel>
                {
                    new PacketDescriptionViewModel() { 
                        Description = "Główny benefit pakietu",
                        DescriptionValue = 30,
                        DescriptionFormatValue = "Dostęp do {0} kanałów"
                    }
                },
                Status = false,
                SelectedCommand = new DelegateCommand<PacketViewModel>(ExecuteSelectedCommand, CanExecuteSelectedCommand),
                TitleBackground = DeselectedBackground,
                TitleBorder = DeselectedBorder
            });

            Packets.Add(new PacketViewModel
            {
                PacketName = "PAKIET INTERNET TV",
                PackageCode = PACKAGE_CATEGORY.DATA,
                PacketNameColor = new SolidColorBrush(new Color { A = 255, R = 157, G = 138, B = 187 }),
                PacketPrice = "9,99",
                PacketPricePeriod = "zł/miesiąc",
                PacketPricePrefix = "",
                Description = "Lorem ipsum dolor sit amet enim. Etiam ullamcorper. Suspendisse a pellentesque dui, non felis. Maecenas malesuada elit lectus felis, malesuada ultricies. Curabitur et ligula. Ut molestie a, ultricies porta urna. Suspendisse a pellentesque dui, non felis. ",
                Descriptions = new List<PacketDescriptionViewModel>
                {
                    new PacketDescriptionViewModel() { 
                        Description = "Główny benefit pakietu",
                        DescriptionValue = 30,
                        DescriptionFormatValue = "Dostęp do {0} kanałów"
                    },
                    new PacketDescriptionViewModel() { 
                        Description = "Dostęp do VOD",
                        DescriptionFormatValue = "Bezpłatny"
                    }
                },
                Status = false,
                SelectedCommand = new DelegateCommand<PacketViewModel>(ExecuteSelectedCommand, CanExecuteSelectedCommand),
                TitleBackground = DeselectedBackground,
                TitleBorder = DeselectedBorder
            });

            // Maps four channel names to image paths; the loop below picks from them at random.
            var channelsImage = new Dictionary<string, string> {
                {"TVN", "/images/tvn.png"}, 
                {"TVP1","/images/tvp1.png"}, 
                {"POLSAT","/images/polsat.png"}, 
                {"Discovery","/images/discovery.png"}
            };

            // The dictionary is turned into a list so an entry can be picked by index.
            var tempList = channelsImage.ToList();
            var rand = new Random();
            foreach (var packet in Packets)
            {
                packet.Channels = new ObservableCollection<ChannelInfo>();

                // Random.Next excludes its upper bound, so each packet gets 30 to 50 channels.
                // rand.Next(0, 4) yields indexes 0 to 3, so names repeat within a packet.
                var count = rand.Next(30, 51);
                for (int k = 0; k < count; k++)
                {
                    var channelPair = tempList[rand.Next(0, 4)];                    
                    packet.Channels.Add(new ChannelInfo { Image = channelPair.Value, Name = channelPair.Key });
                }
            }
            // The fifth packet, DATA, ends with Channels set to null instead of a list; index 4
            // relies on all five packets having been added above.
            Packets[4].Channels = null;
        }

        /// <summary>
        /// After each packet refreshes its own state, the details flag is updated for the selected
        /// package.
        /// </summary>
        public void refreshPackageData()
        {
            // Packets are compared to SelectedPacket by reference; when nothing is selected,
            // IsActiveOnDetails is left unchanged.
            foreach (PacketViewModel pModel in Packets)
            {
                pModel.refreshState();
                if(pModel == SelectedPacket ) { 
                    IsActiveOnDetails = pModel.IsPackageActive;
                }
            }
        }

        /// <summary>
        /// Always returns true, so this command never disables the bound packet controls.
        /// </summary>
        private bool CanExecuteSelectedCommand(PacketViewModel packet)
        {
            return true;
        }

        /// <summary>
        /// Toggles the selection. Picking the current packet deselects it and returns to the normal
        /// state; any other packet becomes the only selection. Example: A is selected and B is
        /// clicked, so every title resets, B is highlighted and details show; clicking B again
        /// leaves nothing selected and the state normal.
        /// </summary>
        private void ExecuteSelectedCommand(PacketViewModel packet)
        {
            if (SelectedPacket == packet)
            {
                // Only this packet's brushes are reset, because the branch below already leaves
                // every other packet deselected whenever one is chosen.
                SelectedPacket = null;
                VisualState = "NormalVisualState";
                packet.Selected = false;
                packet.TitleBackground = DeselectedBackground;
                packet.TitleBorder = DeselectedBorder;
                return;
            }

            SelectedPacket = packet;

            // Every packet is cleared, not just the previous SelectedPacket, so the first pick
            // after a reload also starts from a uniform state.
            foreach (var p in Packets)
            {
                p.Selected = false;
                p.TitleBackground = DeselectedBackground;
                p.TitleBorder = DeselectedBorder;
            }
            packet.Selected = true;
            packet.TitleBackground = SelectedBackground;
            packet.TitleBorder = SelectedBorder;
            VisualState = "DetailsVisualState";
            // The details panel mirrors the activity flag of the chosen package.
            // refreshPackageData keeps it current.
            this.IsActiveOnDetails = packet.IsPackageActive;
        }

        public bool IsActiveOnDetails
        {
            get
            {
                return isActiveOnDetails;
            }
            set
            {
                // Raises a notification on every set, even when the value is unchanged.
                isActiveOnDetails = value;
                this.RaisePropertyChanged(() => this.IsActiveOnDetails);
            }
        }

        public ICommand Exit { set; get; }

        /// <summary>
        /// Passes the "SecondaryRegion" name to Utils.DeactivateView; goToErrorPage navigates that
        /// same region.
        /// </summary>
        private void exit()
        {
            Utils.DeactivateView("SecondaryRegion");
        }

        /// <summary>
        /// Returning true lets Prism reuse this existing instance for every navigation to the view.
        /// That is why Packets, packageList and the selection survive between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Cleared when the screen is left; each visit sets it again on entry.
            codeSelectedOnEntry = PACKAGE_CATEGORY.NONE;
        }

        /// <summary>
        /// Being async void, this cannot be awaited by the caller, so navigation completes before
        /// the packages arrive. Code after the await resumes on the captured UI context, so Packets
        /// is replaced on that thread.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
                string selectedCode;

            // This is read from the navigation parameters; a null or empty value takes the else
            // branch below and shows the list with nothing selected.
            selectedCode = navigationContext.Parameters["SelectedCode"];
            // The code is resolved before loading; the preselection below matches it.
            codeSelectedOnEntry = Package.GetPackageIdentifier(selectedCode);

            // Packages are fetched until a list has been shown. Later visits reuse the same view
            // models, so their selection and colours persist unless they are reset below.
            if (packageList == null)
            {
                try
                {
                    // Only reached while no list is cached, so the service is called once per
                    // successful load.
                    packageList = await dataService.GetPackageList();


                    // A null or empty list shows the error page once and is not kept, so the next
                    // visit fetches again.
                    if (packageList == null ||
                        !packageList.Any())
                    {
                        packageList = null;
                        goToErrorPage(CommonResource.UNKNOWN_ERROR);
                        return;
                    }


                    // LoadData throws InvalidOperationException from First() when any of the five
                    // categories is absent, and the catch below handles it.
                    LoadData(packageList);
                    // Loaded may have refreshed the list before the packages arrived.
                    refreshPackageData();
                }
                catch (Exception exception)
                {
                    // A list that could not be shown (e.g. a missing category) is not kept either.
                    packageList = null;
                    // The catch does not return, so after the error navigation the preselection
                    // below still runs over whatever Packets already held.
                    goToErrorPage(CommonResource.UNKNOWN_ERROR);
                }
            }

            if (!string.IsNullOrEmpty(selectedCode))
            {
                // A match goes through ExecuteSelectedCommand, which toggles, so a package already
                // selected from an earlier visit is left selected. VisualState is still forced to
                // details afterwards, even when nothing matched.
                foreach (PacketViewModel packetModel in Packets)
                {
                    // Example: the code is EXTENDED and nothing is selected, so
                    // ExecuteSelectedCommand selects that packet. If two packets share a code,
                    // each call clears the others, so the later one ends selected. The loop never
                    // adds or removes items, so enumerating Packets while selection changes is
                    // allowed.
                    if (packetModel.PackageCode == codeSelectedOnEntry && packetModel != SelectedPacket)
                    {
                        ExecuteSelectedCommand(packetModel);
                    }

                }
                VisualState = "DetailsVisualState";
            }
            else
            {
                // With no code, the whole list is reset, which clears a selection left over from
                // an earlier visit.
                SelectedPacket = null;
                foreach (PacketViewModel packetModel in Packets)
                {
                    packetModel.Selected = false;
                    packetModel.TitleBackground = DeselectedBackground;
                    packetModel.TitleBorder = DeselectedBorder;
                }
                VisualState = "NormalVisualState";
            }
        }

        /// <summary>
        /// Takes exactly one package per category in the fixed order BASIC, EXTENDED, FULL, XXX,
        /// DATA. First() throws InvalidOperationException when a category is missing. Duplicates
        /// after the first and packages of other categories are dropped.
        /// </summary>
        private void LoadData(List<Package> packageList)
        {
            List<Package> sortedList = new List<Package>();

            sortedList.Add(packageList.Where(i => i.GetPackageIdentifier() == PACKAGE_CATEGORY.BASIC).First());
            sortedList.Add(packageList.Where(i => i.GetPackageIdentifier() == PACKAGE_CATEGORY.EXTENDED).First());
            sortedList.Add(packageList.Where(i => i.GetPackageIdentifier() == PACKAGE_CATEGORY.FULL).First());
            sortedList.Add(packageList.Where(i => i.GetPackageIdentifier() == PACKAGE_CATEGORY.XXX).First());
            sortedList.Add(packageList.Where(i => i.GetPackageIdentifier() == PACKAGE_CATEGORY.DATA).First());

            // The packets are built in a local collection and assigned once, so Packets raises a
            // single change instead of one per added item.
            ObservableCollection<PacketViewModel> packets = new ObservableCollection<PacketViewModel>();

            sortedList.ForEach(
                (Package package) =>
                {
                    PacketViewModel packet =  new PacketViewModel(package);
                    // Each new view model gets its own command bound to this list's toggle handler
                    // and starts with deselected brushes.
                    packet.SelectedCommand = new DelegateCommand<PacketViewModel>(ExecuteSelectedCommand, CanExecuteSelectedCommand);
                    packet.TitleBackground = DeselectedBackground;
                    packet.TitleBorder = DeselectedBorder;
                    packets.Add(packet);
                }
            );
            Packets = packets;
        }

        /// <summary>
        /// Builds a relative Uri from "Z7Page" followed by the query's text form carrying the
        /// message. It then asks "SecondaryRegion" to navigate there, which needs RegionManager to
        /// have been injected.
        /// </summary>
        private void goToErrorPage(string message)
        {
            var regionContentPath = new StringBuilder();
            regionContentPath.Append("Z7Page");
            var query = new UriQuery();
            query.Add("message", message);
            regionContentPath.Append(query);
            var url = new Uri(regionContentPath.ToString(), UriKind.Relative);
            RegionManager.RequestNavigate("SecondaryRegion", url);

        }
    }
}
