/*
 * Represents one selectable category with a name, image and id, and notifies bound views when
 * these change. Each instance gets the event aggregator and DataService from the service locator
 * and listens for the special-package event on the UI thread. When that event arrives, it
 * re-raises IsVisible, which is worked out again from the data service's hide flag.
 */
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.ViewModel;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Events;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;


namespace RenbeRia.Silverlight.Play.Common.Utils
{
    public class FilteredCategoriesObject : NotificationObject
    {
        private IEventAggregator eventAggregator;
        private DataService dataService;

        /// <summary>
        /// The service locator must already provide both services before any instance is built. The
        /// subscription made here is what ties each instance to the special-package event.
        /// </summary>
        public FilteredCategoriesObject()
        {
            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            dataService = ServiceLocator.Current.GetInstance<DataService>();
            eventAggregator.GetEvent<SpecialPackageChangedEvent>().Subscribe(SpecialPackageChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// The event's bool is not read; the notification only makes bindings query IsVisible
        /// again, which rereads the data service.
        /// </summary>
        public void SpecialPackageChanged(bool stateEvent)
        {
            RaisePropertyChanged(() => IsVisible);
        }

        public string Name { get; set; }

        private WriteableBitmap _image;
        public WriteableBitmap Image
        {
            get
            {
                return this._image;
            }
            set
            {
                this._image = value;
                RaisePropertyChanged(() => this.Image);
            }
        }

        public string CategoryId { get; set; }

        private bool _isSelected = false;
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                this._isSelected = value;
                RaisePropertyChanged(() => this.IsSelected);
            }
        }

        private bool _isVisible = true;
        /// <summary>
        /// Worked out on each read: false only when the hide flag maps to
        /// SPECIAL_PACKAGE_XXX_HIDE_ENABLED and CategoryId equals Category.XXXID. Flag true with
        /// that id gives false; flag false gives true for any id.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                FilterNames filterType = ShowXXXMapper.setHideXXXFilter(dataService.GetHideSpecialChannel());
                return !(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED==filterType && CategoryId.Equals(Category.XXXID));
            }
            set
            {
                this._isVisible = value;
                RaisePropertyChanged(() => this.IsVisible);
            }
        }
    }
}
