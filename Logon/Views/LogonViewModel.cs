/*
 * Backs a Prism logon view whose Login and Password properties feed LoginCommand. OnLogin checks
 * that both fields are filled and rejects a login that matches an active code name. It then logs
 * on through the login service. On a first login it shows a busy view, initializes data and
 * publishes UserLogonCompletedEvent; otherwise it just closes the secondary region. While a login
 * runs, the shared canLogin and _canExit flags disable all four commands, and its finally block
 * re-enables them. On navigation, data read from the region manager decides the status message and
 * whether the account-creation proposal is shown.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Extensions.Prism.RegionManager;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Common.Views;

#endregion

namespace RenbeRia.Silverlight.Play.Logon.Views
{
	public class LogonViewModel : NotificationObject, INavigationAware
	{
		private readonly DataService dataService;
		private readonly ILoginService loginService;
		private readonly IRegionManager regionManager;
		private readonly IEventAggregator eventAggregator;

		private string loginStatusInfo;
		private string login;
		private string password;

		private bool _saveAuth;
		private bool _canExit = true;
		/// <summary>
		/// Gates LoginCommand, ShowBuyPackage and ActivateSpecialCode together, since all three use
		/// CanLogin as their can-execute predicate.
		/// </summary>
		private bool canLogin = true;

		private Visibility loginInProgress = Visibility.Collapsed;
		private bool isPropositionAccountCreationVisible = true;

		public LogonViewModel(DataService dataService, IRegionManager regionManager,
			IEventAggregator eventAggregator, LoginService loginService)
		{
			this.dataService = dataService;
			this.regionManager = regionManager;
			this.eventAggregator = eventAggregator;
			this.loginService = loginService;
			LoginCommand = new DelegateCommand(OnLogin, CanLogin);
			this.ShowBuyPackage = new DelegateCommand(showBuyPackage, CanLogin);
			this.ActivateSpecialCode = new DelegateCommand(activateSpecialCode, CanLogin);
			this.Exit = new DelegateCommand(this.exit, this.canExit);
		}

		private void activateSpecialCode()
		{
			this.eventAggregator.GetEvent<ActivateSpecialCodeEvent>().Publish(null);
		}

		private bool canExit()
		{
			return this._canExit;
		}

		private void LogonPassword_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Login":
					VerifyLoginAndPassword();
					break;
				case "Password":
					VerifyLoginAndPassword();
					break;
			}
		}

		public DelegateCommand Exit { get; set; }

		private void exit()
		{
			Utils.DeactivateView("SecondaryRegion");
		}

		public bool SaveAuth
		{
			get { return this._saveAuth; }
			set
			{
				this._saveAuth = value;
				base.RaisePropertyChanged(() => this.SaveAuth);
			}
		}

		/// <summary>
		/// Returns false with the empty-field message when either field is null or empty; both
		/// cases show the same message.
		/// </summary>
		private bool VerifyLoginAndPassword()
		{
			if (string.IsNullOrEmpty(this.Login))
			{
				canLogin = true;
				LoginStatusInfo = LoginResource.login_password_login_empty;
				LoginCommand.RaiseCanExecuteChanged();
				return false;
			}
			if (string.IsNullOrEmpty(this.Password))
			{
				canLogin = true;
				LoginStatusInfo = LoginResource.login_password_login_empty;
				LoginCommand.RaiseCanExecuteChanged();
				return false;
			}
			return true;
		}

		public string LoginStatusInfo
		{
			get { return this.loginStatusInfo; }
			set
			{
				this.loginStatusInfo = value;
				RaisePropertyChanged(() => LoginStatusInfo);
			}
		}

		public DelegateCommand LoginCommand { get; private set; }

		private async void OnLogin()
		{
			try
			{
				LoginStatusInfo = LoginResource.login_in_progress;
				// Disabling the commands before any await prevents a second click from starting
				// another login while LogonUserWithPassword is still pending.
				canLogin = false;
				LoginCommand.RaiseCanExecuteChanged();
				ShowBuyPackage.RaiseCanExecuteChanged();
				ActivateSpecialCode.RaiseCanExecuteChanged();
				_canExit = false;
				Exit.RaiseCanExecuteChanged();

				if (VerifyLoginAndPassword())
				{
					// Read before the logon call so the later branch reflects the state from
					// before this login.
					bool isFirstLogin = !loginService.IsUserLogged();
					if (isCodeAlreadyActive(Login))
					{
						LoginStatusInfo = string.Format(LoginResource.login_status_is_already_active, Login);
						// Returning here still runs the finally block, so the commands are
						// re-enabled.
						return;
					}

					await loginService.LogonUserWithPassword(Login, Password, SaveAuth);

					LoginStatusInfo = LoginResource.login_first_success;
					// Keeps the success message visible for 1.5 seconds before the view is
					// replaced or closed.
					await TaskEx.Delay(1500);

					if (isFirstLogin)
					{
						await processWhenFirstLogin();
					}
					else
					{
						processWhenNotFirstLogon();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including one from the logon call, becomes the status text instead
				// of escaping this async void method, where it would be rethrown on the UI
				// synchronization context.
				LoginStatusInfo = ex.Message;
			}
			finally
			{
				canLogin = true;
				LoginCommand.RaiseCanExecuteChanged();
				ShowBuyPackage.RaiseCanExecuteChanged();
				ActivateSpecialCode.RaiseCanExecuteChanged();
				_canExit = true;
				Exit.RaiseCanExecuteChanged();
			}
		}

		private bool isCodeAlreadyActive(string Login)
		{
			List<CodeInfo> activeCodes = loginService.GetActiveCodesInfo();
			// Uses the case-sensitive string Equals, so a login differing only in letter case is
			// not treated as active.
			return activeCodes.Any(item => item.CodeName.Equals(Login));
		}

		private static void processWhenNotFirstLogon()
		{
			Utils.DeactivateView("SecondaryRegion");
		}

		private async Task processWhenFirstLogin()
		{
			var evData = new UserLogonEventData();
			evData.Login = Login;

			Utils.DeactivateView("SecondaryRegion");
			// The busy view stays in the secondary region while InitializeData runs, and the
			// completion event is published only after the data has loaded.
			Utils.CreateViewAndActivate<MainBusyInitializeView>("MainBusyInitializeView", "SecondaryRegion");
			await this.dataService.InitializeData();
			eventAggregator.GetEvent<UserLogonCompletedEvent>().Publish(evData);
		}

		private bool CanLogin()
		{
			return canLogin;
		}

		public string Login
		{
			get { return this.login; }
			set
			{
				this.login = value;
				RaisePropertyChanged(() => this.Login);
			}
		}

		public string Password
		{
			get { return this.password; }
			set
			{
				this.password = value;
				RaisePropertyChanged(() => this.Password);
			}
		}

		public Visibility LoginInProgress
		{
			get { return this.loginInProgress; }
			set
			{
				this.loginInProgress = value;
				RaisePropertyChanged(() => this.LoginInProgress);
			}
		}


		public DelegateCommand ShowBuyPackage { get; set; }

		private void showBuyPackage()
		{
			// Reads data stored with the navigation request; a payload that is not a DisplayObject
			// is published as null.
			object data = regionManager.GetData();
			if (data is DisplayObject)
				this.eventAggregator.GetEvent<ExtendPackagePropositionEvent>().Publish((DisplayObject)data);
			else
				this.eventAggregator.GetEvent<ExtendPackagePropositionEvent>().Publish(null);
		}

		public DelegateCommand ActivateSpecialCode { get; set; }

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			// Returning false makes Prism create a new view instance instead of reusing this one
			// for a navigation request.
			return false;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}

		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			object data = regionManager.GetData();
			// When a WrongUserOrPasswordException is passed in, its message is shown and the
			// account-creation proposal is hidden; any other data shows the proposal.
			if (data is WrongUserOrPasswordException)
			{
				this.LoginStatusInfo = (data as WrongUserOrPasswordException).Message;
				this.IsPropositionAccountCreationVisible = false;
			}
			else
				this.IsPropositionAccountCreationVisible = true;
		}

		public bool IsPropositionAccountCreationVisible
		{
			get { return this.isPropositionAccountCreationVisible; }
			set
			{
				this.isPropositionAccountCreationVisible = value;
				RaisePropertyChanged(() => this.IsPropositionAccountCreationVisible);
			}
		}

		internal void refreshData()
		{
			// Raises the change notification without changing the value, so bindings re-read the
			// current visibility.
			this.RaisePropertyChanged(() => this.IsPropositionAccountCreationVisible);
		}
	}
}
