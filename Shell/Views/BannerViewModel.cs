/*
 * Tracks which main content view the banner marks as current. The GoTo methods publish
 * MainContentTypeEvent with a view type rather than changing state themselves. The constructor
 * subscribes ContentTypeChanged to that same event, so the banner's own clicks come back through
 * the aggregator. Changes published from elsewhere update it the same way. ContentTypeChanged sets
 * CurrentViewTypeObject, whose setter raises PropertyChanged. Six fixed ViewTypeObject instances,
 * one per view type, are exposed read-only beside it.
 */
namespace RenbeRia.Silverlight.Play.Shell.Views {
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using RenbeRia.Silverlight.Play.Common.Controls;
    using RenbeRia.Silverlight.Play.Common.Events;
    using RenbeRia.Silverlight.Play.Common.Views;
    using RenbeRia.Silverlight.Play.Common.Utils;
    using System;
    public class BannerViewModel : NotificationObject {
        /// <summary>
        /// Each of these is created once with its view type and never replaced, since only getters
        /// expose them.
        /// </summary>
        private ViewTypeObject _TVViewTypeObject = new ViewTypeObject() { ViewType = MainViewTypes.LIVEVIEW };
        private ViewTypeObject _VodViewTypeObject = new ViewTypeObject() { ViewType = MainViewTypes.VODVIEW };
        private ViewTypeObject _CamViewTypeObject = new ViewTypeObject() { ViewType = MainViewTypes.CAMVIEW };
        private ViewTypeObject _EpgTypeObject = new ViewTypeObject() { ViewType = MainViewTypes.EPGVIEW };
        private ViewTypeObject _FavViewTypeObject = new ViewTypeObject() { ViewType = MainViewTypes.FAVVIEW };
        private ViewTypeObject _SettingsViewTypeObject = new ViewTypeObject() { ViewType = MainViewTypes.SETTINGSVIEW };
        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
        /// <summary>
        /// Null until the first MainContentTypeEvent reaches ContentTypeChanged.
        /// </summary>
        private ViewTypeObject _CurrentViewTypeObject;

        public BannerViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) {
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            // UIThread delivery runs the handler on the UI thread, where the PropertyChanged it
            // raises has to happen for bindings. With this Subscribe overload, Prism holds the
            // handler by weak reference, so the subscription lasts only while something else keeps
            // this view model alive.
            _eventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
        }

        /// <summary>
        /// Each listed case builds a new ViewTypeObject with the incoming View, so the current
        /// object is never one of the six fixed instances. For example, GoToFAV publishes FAVVIEW
        /// and this handler sets a fresh object with ViewType FAVVIEW. A type outside the six
        /// leaves the current value unchanged. Null data throws when View is read.
        /// </summary>
        public void ContentTypeChanged(MainContentTypeEventIdentifier data) {
            switch (data.View) {
                case MainViewTypes.LIVEVIEW:
                    this.CurrentViewTypeObject = new ViewTypeObject() { ViewType = data.View };
                    break;
                case MainViewTypes.VODVIEW:
                    this.CurrentViewTypeObject = new ViewTypeObject() { ViewType = data.View };
                    break;
                case MainViewTypes.CAMVIEW:
                    this.CurrentViewTypeObject = new ViewTypeObject() { ViewType = data.View };
                    break;
                case MainViewTypes.FAVVIEW:
                    this.CurrentViewTypeObject = new ViewTypeObject() { ViewType = data.View };
                    break;
                case MainViewTypes.EPGVIEW:
                    this.CurrentViewTypeObject = new ViewTypeObject() { ViewType = data.View };
                    break;
                case MainViewTypes.SETTINGSVIEW:
                    this.CurrentViewTypeObject = new ViewTypeObject() { ViewType = data.View };
                    break;
                default:
                    break;
            }
        }

        public ViewTypeObject TVViewTypeObject {
            get {
                return _TVViewTypeObject;
            }
        }

        public ViewTypeObject VodViewTypeObject {
            get {
                return _VodViewTypeObject;
            }
        }

        public ViewTypeObject CamViewTypeObject {
            get {
                return _CamViewTypeObject;
            }
        }

        public ViewTypeObject EpgTypeObject {
            get {
                return _EpgTypeObject;
            }
        }

        public ViewTypeObject FavViewTypeObject {
            get {
                return _FavViewTypeObject;
            }
        }

        public ViewTypeObject SettingsViewTypeObject {
            get {
                return _SettingsViewTypeObject;
            }
        }

        public ViewTypeObject CurrentViewTypeObject {
            get {
                return _CurrentViewTypeObject;
            }
            // PropertyChanged is raised on every assignment, including when the same view type
            // arrives twice in a row.
            set {
                _CurrentViewTypeObject = value;
                this.RaisePropertyChanged(() => CurrentViewTypeObject);
            }
        }

        /// <summary>
        /// None of these methods touch CurrentViewTypeObject directly; the change comes back
        /// through the subscription made in the constructor.
        /// </summary>
        public void GoToTV() {
            _eventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.LIVEVIEW });
        }
        public void GoToVOD() {
            _eventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.VODVIEW });
        }
        public void GoToCAM() {
            _eventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.CAMVIEW });
        }
        public void GoToProgramTV() {
            _eventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.EPGVIEW });
        }
        public void GoToFAV() {
            _eventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.FAVVIEW });
        }
        public void GoToSettings() {
            _eventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.SETTINGSVIEW });
        }
    }
}
