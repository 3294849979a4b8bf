/*
 * Backs the settings screen: two persisted switches, one for the special channel and one for
 * starting with favourites, plus a table of active codes shown only to a signed-in user. The
 * constructor loads both switches from DataService; each switch setter writes its value back and
 * raises change notification. OnNavigatedTo reloads the codes and refreshes the table's visual
 * state on every visit. The unregister command opens a dialog and restarts logon only when that
 * dialog closes with a true result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using RenbeRia.Silverlight.Play.TV.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Services;
using Unity;
using Unity.Resolution;
using RenbeRia.Silverlight.Play.Common.Events;
using System.Collections.ObjectModel;

namespace RenbeRia.Silverlight.Play.Logon.Views
{
    public class SettingsViewModel : CommonViewModel, INavigationAware
    {
            private IRegionNavigationService navigationService;
       
            public string ViewName
            {
                get { return "Ustawienia"; }
            }

            public ICommand ShowAboutCommand { get; set; }
            public ICommand UnregDevCommand { get; set; }
            public SettingsViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator,
                ILoginService loginService)
                : base(regionManager, dataService, eventAggregator, loginService)
            {
                UnregDevCommand = new DelegateCommand(unregDev);
                codes = new ObservableCollection<CodeInfo>();
                // Goes through the setter, so building the view model also writes the value back
                // to DataService and publishes SpecialPackageChangedEvent.
                ChannelSwitch = dataService.GetHideSpecialChannel();
                var startWithFavs = dataService.GetStartWithFavOption();
                // With no stored option the switch defaults to true, and the setter saves that
                // true.
                if (startWithFavs != null)
                    FavSwitch= dataService.GetStartWithFavOption(startWithFavs);
                else
                    FavSwitch = true;
            }
            private ObservableCollection<CodeInfo> codes;
            public ObservableCollection<CodeInfo> Codes
            {
                get { return codes; }
                set {  
                    codes = value; 
                    RaisePropertyChanged(() => Codes);
                }
            }
            /// <summary>
            /// Reads LoginService on every get and raises no notification of its own, so bindings
            /// refresh only when CodesInfoState is raised.
            /// </summary>
            public bool IsCodesInfoVisible
            {
                get { return LoginService.IsUserLogged(); }
            }

            /// <summary>
            /// Visual state of the codes table: CodesInfoVisible when a user is signed in,
            /// CodesInfoInvisible otherwise.
            /// </summary>
            public string CodesInfoState
            {
                get { return IsCodesInfoVisible ? "CodesInfoVisible" : "CodesInfoInvisible"; }
            }

            private void ToggleSpecialChannel(bool checkedStatus)
            {
                DataService.SetHideSpecialChannel(!checkedStatus);
            }

            private void ShowRegulamin()
            {
                var regulaminView = new RegulaminView();
                regulaminView.Show();
            }

            private void unregDev()
            {
                // Resolves the dialog by its registered name "UnregisterDevView" with no
                // overrides.
                var view = Container.Resolve<UnregisterDevView>("UnregisterDevView", new ResolverOverride[] { });
                view.Closed += (sender, args) =>
                {
                    // A null DialogResult counts as false, so logon restarts only on an explicit
                    // true.
                    if (view.DialogResult ?? false)
                    {
                        EventAggregator.GetEvent<StartLogonEvent>().Publish("logon");
                    }
                    
                };
                view.Show();
            }
            public void OnNavigatedTo(NavigationContext navigationContext)
            {
                navigationService = navigationContext.NavigationService;
                EventAggregator.GetEvent<NavigateToNonSearchContext>().Publish(null);

                // Assigns a new collection rather than refilling the old one, so the Codes setter
                // raises change notification and the table rebinds.
                Codes = new ObservableCollection<CodeInfo>(LoginService.GetActiveCodesInfo());
                // Re-evaluated here because sign-in state may have changed since the last visit.
                RaisePropertyChanged(() => CodesInfoState);
            }

            /// <summary>
            /// Returning true makes navigation reuse this one instance for every request to the
            /// view.
            /// </summary>
            public bool IsNavigationTarget(NavigationContext navigationContext)
            {
                return true;
            }

            public void OnNavigatedFrom(NavigationContext navigationContext)
            {
            }
            private bool _channelSwitch;
            public bool ChannelSwitch
            {
                get { return _channelSwitch; }
                // Has no equality check, so every assignment persists the value and republishes
                // the event, even when the value is unchanged.
                set
                {
                    _channelSwitch = value;
                    DataService.SetHideSpecialChannel(_channelSwitch);
                    EventAggregator.GetEvent<SpecialPackageChangedEvent>().Publish(_channelSwitch);
                    RaisePropertyChanged(() => ChannelSwitch);
                }
            }

            private bool _favSwitch;
            public bool FavSwitch
            {
                get { return _favSwitch; }
                set
                {
                    _favSwitch = value;
                    DataService.SaveStartWithFavOption(value);
                    RaisePropertyChanged(() => FavSwitch);
                }
            }
    }
}
