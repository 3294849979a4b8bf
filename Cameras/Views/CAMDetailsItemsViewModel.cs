using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.ComponentModel;

namespace RenbeRia.Silverlight.Play.Cameras.Views
{
    /// <summary>
    /// Details view model for a camera station, including the favourite heart button state.
    /// </summary>
    public class CAMDetailsItemsViewModel : CommonViewModel, INavigationAware
    {

        #region Props
        private DisplayObject displayObject;
        private string manifestUrl = string.Empty;
        #endregion

        #region Favourites
        private System.Windows.Media.ImageSource _favoriteImage;
        private string _favoriteLabel;
        private System.Windows.Media.SolidColorBrush _favoriteBackground;
        public System.Windows.Input.ICommand FavoriteToggleCommand { get; set; }
        /// <summary>
        /// Docelowy wygląd serduszka z bindingu.
        /// </summary>
        public System.Windows.Media.ImageSource FavoriteImage
        {
            get { return _favoriteImage; }
            set
            {
                _favoriteImage = value;
                RaisePropertyChanged(() => FavoriteImage);
            }
        }
        /// <summary>
        /// Docelowa etykieta z bindingu.
        /// </summary>
        public string FavoriteLabel
        {
            get { return _favoriteLabel; }
            set
            {
                _favoriteLabel = value;
                RaisePropertyChanged(() => FavoriteLabel);
            }
        }
        /// <summary>
        /// Docelowy kolor tła wyglądu z bindingu.
        /// </summary>
        public System.Windows.Media.SolidColorBrush FavoriteBackground
        {
            get { return _favoriteBackground; }
            set
            {
                _favoriteBackground = value;
                RaisePropertyChanged(() => FavoriteBackground);
            }
        }
        #endregion

        #region GetSet
        public DisplayObject DisplayObject
        {
            get { return displayObject; }
            set
            {
                // The object shown before is no longer listened to.
                if (displayObject != null)
                    displayObject.PropertyChanged -= DisplayObjectPropertyChanged;
                displayObject = value;
                RaisePropertyChanged(() => DisplayObject);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="dataService"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="loginService"></param>
        public CAMDetailsItemsViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
                // The command takes no parameter; it acts on the current display object.
                FavoriteToggleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ToggleFavorite);
        }
        #region Fav
        /// <summary>
        /// Ustawienie wyglądu dla stacji spoza ulubionych.
        /// </summary>
        private void SetRemove()
        {
            // Docelowe wartości parametrów.
            FavoriteImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Assets/heartIcon.png", System.UriKind.RelativeOrAbsolute));
            // A grey background marks a station that is not a favourite.
            FavoriteBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 184, 184, 184));
            FavoriteLabel = "Dodaj do ulubionych";
        }
        /// <summary>
        /// Ustawienie wyglądu dla ulubionej stacji.
        /// </summary>
        private void SetAdd()
        {
            // Docelowe wartości parametrów.
            FavoriteImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Assets/heartIcon.png", System.UriKind.RelativeOrAbsolute));
            // Uses the application theme brush; if the resource is missing or is not a
            // SolidColorBrush, the background becomes null.
            FavoriteBackground = System.Windows.Application.Current.Resources["MainAPThemeColor"] as System.Windows.Media.SolidColorBrush;
            FavoriteLabel = "Ulubiona stacja";
        }
        /// <summary>
        /// Metoda odpowiedzialna za włączanie i wyłanczanie stasji z ulubionych.
        /// </summary>
        /// <param name="displayObject"></param>
        private void FavoriteAdd(DisplayObject displayObject)
        {
            // Jeżeli jest w ulubionych.
            if (displayObject.IsFav)
            {
                // Usunięcie jako ulubionej.
                DataService.RemoveWatchedItemFromFav(displayObject);
                // The flag is cleared after the data service call, so the PropertyChanged handler
                // refreshes the heart a second time, matching the state SetRemove just set.
                displayObject.IsFav = false;
                // Docelowe wartości parametrów.
                SetRemove();
            }
            // Jeżeli nie jest w ulubionych.
            else
            {
                // Dodawanie jako ulubionej.
                DataService.SaveWatchedItemToFav(displayObject);
                // Setting IsFav raises the same refresh as in the removal branch.
                displayObject.IsFav = true;
                // Docelowe wartości parametrów.
                SetAdd();
            } 
        }
        /// <summary>
        /// Metoda odpowiedzialna za włączanie i wyłanczanie stasji z ulubionych.
        /// </summary>
        private void ToggleFavorite()
        {
            // Requires DisplayObject to be set; a null value throws here.
            FavoriteAdd(displayObject);
        }
        /// <summary>
        /// Metoda odpowiedzialna za odświeżanie aktualnego wyglądu serca.
        /// </summary>
        private void FavRefresh()
        {
            // Jeżeli jest w ulubionych.
            if (displayObject.IsFav)
            {
                // The appearance follows only the IsFav flag, so any change of that flag elsewhere
                // is shown as well.
                SetAdd();
            }
            // Jeżeli nie jest w ulubionych.
            else
            {
                SetRemove();
            }
        }
        #endregion

        #endregion

        #region INavigationAware
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the same instance be reused for every station instead of
            // creating a new view per navigation.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            FavRefresh();// Środki ostrożnosci, serce zawsza powinno pasować po pojawieniu się okna.
            // A handler is added on every navigation; setting DisplayObject removes it from the
            // object shown before.
            displayObject.PropertyChanged += new PropertyChangedEventHandler(DisplayObjectPropertyChanged);
        }
        private void DisplayObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsFav changes affect the heart; other property changes are ignored.
            if (e.PropertyName == "IsFav")
            {
                FavRefresh();
            }
        }
        #endregion
    }
}
