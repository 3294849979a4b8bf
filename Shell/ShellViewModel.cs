/*
 * Holds the commands the shell binds to. Category browsing navigates ContentRegion to
 * ItemsInCategoryView with the category in the query string. The popup command navigates
 * SecondaryRegion to /LogonView. Closing full screen publishes CloseFullScreenEvent for whichever
 * subscribers react to it. The region manager and event aggregator are injected, and the commands
 * are built once in the constructor.
 */
namespace RenbeRia.Silverlight.Play.Shell {
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using RenbeRia.Silverlight.Play.Common.Events;
    using RenbeRia.Silverlight.Play.Common.Utils;
    using System;
    using System.Text;
    using System.Windows.Input;

    public class ShellViewModel : NotificationObject {
        private readonly DelegateCommand<string> showItemsInCategoryCommand;
        private readonly DelegateCommand showPopupCommand;
        private readonly IRegionManager regionManager;
        private ICommand settingsCommand;
        private IEventAggregator eventAggregator;

        public ShellViewModel(IRegionManager regionManager, IEventAggregator eventAggregator) {
            this.eventAggregator = eventAggregator;
            this.showItemsInCategoryCommand = new DelegateCommand<string>(this.ShowItemsInCategory);
            this.showPopupCommand = new DelegateCommand(this.ShowPopup);
            this.regionManager = regionManager;
            CloseFullScreenCommand = new DelegateCommand(CloseFullScreen);
        }

        private void CloseFullScreen() {
            // The payload is null, so subscribers get only the signal and no data.
            eventAggregator.GetEvent<CloseFullScreenEvent>().Publish(null);
        }

        /// <summary>
        /// The query carries the given category, giving a relative URI such as
        /// ItemsInCategoryView?categoryId=1 for ContentRegion.
        /// </summary>
        private void ShowItemsInCategory(string idCategory) {
            StringBuilder str = new StringBuilder();
            str.Append("ItemsInCategoryView");
            UriQuery query = new UriQuery();
            query.Add("categoryId", idCategory);
            // The query is appended straight after the view name, producing the single relative
            // URI string that RequestNavigate receives.
            str.Append(query);
            this.regionManager.RequestNavigate("ContentRegion", new Uri(str.ToString(), UriKind.Relative));
        }

        /// <summary>
        /// Public, so it can be called directly as well as through ShowPopUpCommand, and each call
        /// issues a fresh navigation request to SecondaryRegion.
        /// </summary>
        public void ShowPopup() {
            this.regionManager.RequestNavigate("SecondaryRegion", new Uri("/LogonView", UriKind.Relative));
        }

        public ICommand ShowItemsInCategoryCommand {
            get { return this.showItemsInCategoryCommand; }
        }

        public ICommand ShowPopUpCommand {
            get { return this.showPopupCommand; }
        }

        public ICommand SettingsCommand { get { return this.settingsCommand; } }

        /// <summary>
        /// The private setter means this is assigned only in the constructor.
        /// </summary>
        public ICommand CloseFullScreenCommand { get; private set; }
    }
}
