/*
 * Backs a film details view with a favourite toggle whose icon, background brush and label follow
 * the film's IsFav flag. The toggle command writes the change through DataService, flips IsFav and
 * updates the marker directly. The marker is also refreshed whenever the film raises
 * PropertyChanged for IsFav, once OnNavigatedTo has subscribed. DisplayObject must be set before
 * navigation or the toggle, since both read it without a null check.
 */
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Commands;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Common.Events;
using System.Windows.Media.Imaging;
namespace RenbeRia.Silverlight.Play.VOD.Views
{
    public class VODDetailsItemsViewModel : CommonViewModel, INavigationAware
    {
        #region Fields
        /// <summary>
        /// The film on show, shared by the toggle, the refresh and the PropertyChanged handler.
        /// </summary>
        private DisplayObject displayObject;
        #endregion

        #region Constructors
        

        public VODDetailsItemsViewModel(IRegionManager regionManager,
                                     DataService dataService,
                                     Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator,
                                     ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            this.FavoriteToggleCommand = new DelegateCommand(ToggleFavorite);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Not-favourite state: grey background and the label offering to add. Both states load the
        /// same icon.
        /// </summary>
        private void SetRemove()
        {
            FavoriteImage = new BitmapImage(new Uri("/Assets/heartIcon.png", UriKind.Relative));
            FavoriteBackground = new SolidColorBrush(Color.FromArgb(255, 184, 184, 184));
            FavoriteLabel = "Dodaj do ulubionych";
        }
        /// <summary>
        /// Favourite state: purple background and the favourite label.
        /// </summary>
        private void SetAdd()
        {
            FavoriteImage = new BitmapImage(new Uri("/Assets/heartIcon.png", UriKind.Relative));
            FavoriteBackground = new SolidColorBrush(Color.FromArgb(255, 89, 57, 138));
            FavoriteLabel = "Ulubiona stacja";
        }
        /// <summary>
        /// Adds the film to the stored favourites or removes it, as the webcam details do.
        /// </summary>
        private void ToggleFavorite()
        {
            // The flag changes only after the service call returns, so a failing call leaves both
            // the flag and the marker as they were.
            if (displayObject.IsFav)
            {
                DataService.RemoveWatchedItemFromFav(displayObject);
                displayObject.IsFav = false;
                SetRemove();
            }
            else
            {
                DataService.SaveWatchedItemToFav(displayObject);
                displayObject.IsFav = true;
                SetAdd();
            }
        }
        /// <summary>
        /// Sets the marker from the flag alone, with no service call. Used on navigation and when
        /// IsFav changes elsewhere.
        /// </summary>
        private void FavRefresh()
        {
            if (!displayObject.IsFav)
            {
                SetRemove();
            }
            else
            {
                SetAdd();
            }
        }
        #endregion

        #region Properties
        public ICommand FavoriteToggleCommand { get; set; }
        private ImageSource _favoriteImage;
        public ImageSource FavoriteImage
        {
            get { return _favoriteImage; }
            set
            {
                this._favoriteImage = value;
                RaisePropertyChanged(() => FavoriteImage);

            }
        }
        private string _favoriteLabel;
        public string FavoriteLabel
        {
            get { return _favoriteLabel; }
            set
            {
                this._favoriteLabel = value;
                RaisePropertyChanged(() => FavoriteLabel);

            }
        }
        private SolidColorBrush _favoriteBackground;
        public SolidColorBrush FavoriteBackground
        {
            get { return _favoriteBackground; }
            set
            {
                this._favoriteBackground = value;
                RaisePropertyChanged(() => FavoriteBackground);
            }
        }
        public DisplayObject DisplayObject
        {
            get { return displayObject; }
            set
            {
                // The object shown before is no longer listened to.
                if (displayObject != null)
                    displayObject.PropertyChanged -= DisplayObjectPropertyChanged;
                // No handler is added here. Only OnNavigatedTo subscribes, so a film set without a
                // following navigation is not followed.
                displayObject = value;
                RaisePropertyChanged(() => DisplayObject);
            }
        }
        private Visibility _coverVisibility;
        public Visibility CoverVisibility
        {
            get { return _coverVisibility; }
            set
            {
                _coverVisibility = value;
                RaisePropertyChanged(() => CoverVisibility);
            }
        }
        #endregion

        #region INavigationAware Members

        /// <summary>
        /// Returning true lets the region reuse this instance for every navigation request.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {

            // Order matters: the marker is set from the current IsFav before listening, so it is
            // right even if IsFav never changes. Each navigation adds a handler; setting
            // DisplayObject removes it from the object shown before.
            FavRefresh();
            DisplayObject.PropertyChanged+=DisplayObjectPropertyChanged;
        }



        /// <summary>
        /// Only IsFav matters, so changes to other film properties leave the marker alone.
        /// </summary>
        private void DisplayObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsFav")
            {
                FavRefresh();
            }
        }

        #endregion
    }
}
