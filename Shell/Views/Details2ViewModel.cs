/*
 * Holds the details screen's state: the strip of items, the chosen item, a one-item playlist for
 * the player and the visibility of the player buttons. ShowItems fills the strip and, by clearing
 * the selection first, makes the SelectedItem setter start play. play takes the stream lock for a
 * signed-in user, then builds the playlist from the item's stream link and publishes the item
 * through lastWatched and the CurrentlyDisplayedObject event. StopPlaying empties the selection
 * and playlist and pushes null, while the GoBack command only publishes the return event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.SilverlightMediaFramework.Core;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Shell.Views
{
    /// <summary>
    /// The details screen: the item playing, the strip of items it was chosen from, and the
    /// player's buttons, shown on mouse move and hidden when idle.
    /// </summary>
    public class Details2ViewModel : CommonViewModel
    {
        /// <summary>
        /// A new subscriber receives the latest item at once, which is null until something plays.
        /// </summary>
        private readonly BehaviorSubject<DisplayObject> lastWatched = new BehaviorSubject<DisplayObject>(null);
        private ObservableCollection<DisplayObject> watchedItems = new ObservableCollection<DisplayObject>();
        private ObservableCollection<PlaylistItem> playlist = new ObservableCollection<PlaylistItem>();
        private DisplayObject selectedItem;
        private Visibility functionsVisibility = Visibility.Collapsed;

        public Details2ViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            GoBack = new DelegateCommand(goBack);
        }

        /// <summary>
        /// Back to the lists, as Escape does; DetailsController stops the player.
        /// </summary>
        public ICommand GoBack { get; private set; }

        private void goBack()
        {
            EventAggregator.GetEvent<GoToDetailsReturnEvent>().Publish("return");
        }

        /// <summary>
        /// The item now playing; null once the screen is left.
        /// </summary>
        public IObservable<DisplayObject> LastWatchedDisplayObjectObservable()
        {
            return lastWatched;
        }

        public ObservableCollection<DisplayObject> WatchedItems
        {
            get { return watchedItems; }
            set { watchedItems = value; RaisePropertyChanged(() => WatchedItems); }
        }

        /// <summary>
        /// Choosing another item of the strip plays it.
        /// </summary>
        public DisplayObject SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // A null or unchanged value is dropped without notification, so it can neither
                // clear the selection nor restart the item already playing.
                if (value == null || value == selectedItem)
                    return;
                selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                play(value);
            }
        }

        public ObservableCollection<PlaylistItem> Playlist
        {
            get { return playlist; }
            set { playlist = value; RaisePropertyChanged(() => Playlist); }
        }

        public Visibility FunctionsVisibility
        {
            get { return functionsVisibility; }
            set { functionsVisibility = value; RaisePropertyChanged(() => FunctionsVisibility); }
        }

        public void ShowItems(SelectedDetailsItems items)
        {
            WatchedItems = new ObservableCollection<DisplayObject>(items.FilteredDisplayObjects.OfType<DisplayObject>());
            // Clearing the field makes the setter treat the active item as new, so it plays even
            // if it was the previous selection; a null active item plays nothing.
            selectedItem = null;
            SelectedItem = items.ActiveDisplayObject;
        }

        public void StopPlaying()
        {
            // With the selection cleared, a play still awaiting the lock finds its item no longer
            // selected and sets no playlist.
            selectedItem = null;
            // A new empty collection goes through the setter, so PropertyChanged tells the bound
            // player its playlist changed.
            Playlist = new ObservableCollection<PlaylistItem>();
            lastWatched.OnNext(null);
        }

        public void CheckAndShowFunctions()
        {
            // Testing first avoids raising PropertyChanged on every call while the buttons are
            // already shown.
            if (FunctionsVisibility != Visibility.Visible)
                FunctionsVisibility = Visibility.Visible;
        }

        public void CheckAndHideFunctions()
        {
            if (FunctionsVisibility != Visibility.Collapsed)
                FunctionsVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A signed-in user takes the stream lock first; another device holding it stops here.
        /// </summary>
        private async void play(DisplayObject item)
        {
            // Because of &&, LockStream is awaited only for a signed-in user; a guest goes
            // straight on.
            if (LoginService.IsUserLogged() && !await DataService.LockStream())
            {
                StopPlaying();
                MessageBox.Show("Strumień jest oglądany na innym urządzeniu. Zakończ oglądanie na tamtym urządzeniu i spróbuj ponownie.");
                return;
            }
            // During the await another item may have been chosen or the screen left; only the item
            // still selected gets the playlist, so a late lock result cannot replace a newer
            // choice.
            if (item != selectedItem)
                return;
            // The playlist always holds one item, its source built from the stream link the data
            // service returns for the item's id; RelativeOrAbsolute accepts either form of link.
            Playlist = new ObservableCollection<PlaylistItem>
            {
                new PlaylistItem { MediaSource = new Uri(DataService.GetWatchedItemById(item.Id).streamXmlLink, UriKind.RelativeOrAbsolute) }
            };
            lastWatched.OnNext(item);
            EventAggregator.GetEvent<CurrentlyDisplayedObject>().Publish(item);
        }
    }
}
