/*
 * Drives the details screen for one forwarded DisplayObject, which must be set before Prism
 * navigates here, because OnNavigatedTo dereferences it. Each navigation resyncs the favourite
 * button with IsFav and subscribes to the object's PropertyChanged. It also rebuilds the guide
 * list of entries not yet started, sorted by start time, closes the guide panel and reloads the
 * live favourites. FavItems is wrapped by ItemsPaged, whose FilterData predicate hides items with
 * PacketCode "TV_XXX" while the hide status is enabled. That status comes from the stored setting
 * on navigation and from SpecialPackageChangedEvent afterwards, and logon completion reloads the
 * favourites list.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.TV.Views
{
	/// <summary>
	/// View model for the details screen: shows the forwarded display object, toggles its favourite
	/// state, lists its upcoming guide entries and keeps a filtered list of live favourites.
	/// </summary>
	public class DetailsItemsViewModel : CommonViewModel, INavigationAware
	{
		private string manifestUrl = string.Empty;
		private DisplayObject displayObject;
		private IDisposable newDataSubscription;
		private IDisposable newDataLoadSubscription;

		public DetailsItemsViewModel(IRegionManager regionManager,
			DataService dataService,
			IEventAggregator eventAggregator,
			ILoginService loginService)
			: base(regionManager, dataService, eventAggregator, loginService)
		{
			// The paged view wraps FavItems rather than copying it, so refreshFavs and FavoriteAdd
			// change what it shows, and FilterData decides which of those items pass.
			FavItems = new ObservableCollection<DisplayObject>();
			ItemsPaged = new PagedCollectionView(FavItems);
			ItemsPaged.Filter = FilterData;

			FavoriteToggleCommand = new DelegateCommand(ToggleFavorite);
			DetailsEpgSwitchCommand = new DelegateCommand(DetailsEpgSwitch);
			DetailsEpgCloseCommand = new DelegateCommand(DetailsEpgClose);
			EpgDetailsListViewCommand = new DelegateCommand<EpgViewData>(EpgDetailsListView);

			GoToDetails = new DelegateCommand<DisplayObject>(goToDetails);
			// Both handlers run on the UI thread because they change collections and properties
			// the view is bound to.
			eventAggregator.GetEvent<UserLogonCompleted2Event>().Subscribe(UserLoggedOK, ThreadOption.UIThread);
		
			eventAggregator.GetEvent<SpecialPackageChangedEvent>().Subscribe(SpecialPackageChanged, ThreadOption.UIThread);
		}

		public void UserLoggedOK(UserLogonEventData obj) {
			refreshFavs();
		}

		private PagedCollectionView itemsPaged;

		#region Data preparing
		// init data
		private void prepareViewModelAndData()
		{
			itemsTmp = new List<DisplayObject>();
			FavItems.Clear();
		}

		private void initializeDisplayObject(DisplayObject dispObject)
		{
			itemsTmp.Add(dispObject);
		}

		public PagedCollectionView ItemsPaged
		{
			get { return itemsPaged; }
			set
			{
				itemsPaged = value;
				RaisePropertyChanged(() => ItemsPaged);
			}
		}
		#endregion

		private ObservableCollection<DisplayObject> favItems;
		public ObservableCollection<DisplayObject> FavItems
		{
			get { return favItems; }
			set
			{
				favItems = value;
				RaisePropertyChanged(() => FavItems);
			}
		}

		// toggle fav add/remove
		private void FavoriteAdd(DisplayObject displayObject)
		{
			// The heart follows IsFav. The list entry is matched by Id, not by reference, so a
			// different instance of the same item is removed from the list too.
			var existingItem = favItems.FirstOrDefault(fitem => fitem.Id == displayObject.Id);
			// When the item is not yet a favourite, it is added, persisted, marked and shown as
			// added. If the object raises PropertyChanged for IsFav, the handler hooked in
			// OnNavigatedTo also runs FavRefresh, which reaches the same visual state.
			if (!displayObject.IsFav)
			{				
				FavItems.Add(displayObject);
				DataService.SaveWatchedItemToFav(displayObject);
				displayObject.IsFav = true;
				SetAdd();
				return;
			}
			else
			{
				// When no list entry has the same Id, existingItem is null and Remove just returns
				// false, but the stored favourite is still removed and the button still switches
				// back.
				FavItems.Remove(existingItem);
				DataService.RemoveWatchedItemFromFav(displayObject);
				displayObject.IsFav = false;
			}

			SetRemove();
		}

		private bool hideChannelsXXX;
		private FilterNames hideChannelsXXXFilterStatus;

		private List<DisplayObject> itemsTmp;

		private void goToDetails(DisplayObject dObject) 
		{
			// The details event receives a filtered list holding only this item, so the details
			// screen has nothing else to step through.
			var selected = new SelectedDetailsItems
			{
				ActiveDisplayObject = dObject,
				FilteredDisplayObjects = new List<DisplayObject>() { dObject}
			};

			EventAggregator.GetEvent<GoToDetailsEvent>().Publish(selected);
		}

		public ICommand GoToDetails
		{
			get;
			set;
		}

		public string NoDescriptionLabel
		{
			get
			{
				// This value is computed on each read and is not observed, so the view only learns
				// of a change because EpgDetailsListView raises this property after setting
				// EpgSelected.
				if (EpgSelected == null || string.IsNullOrEmpty(EpgSelected.Description))
					return "Brak opisu.";

				return string.Empty;
			}
		}

		public string NoActualDescriptionLabel
		{
			get
			{
				// This getter reads DisplayObject directly, so an object must be set;
				// OnNavigatedTo and EpgDetailsListView raise its change.
				if (DisplayObject.ActualEpgEntry == null || string.IsNullOrEmpty(DisplayObject.ActualEpgEntry.Description))
					return "Brak opisu.";

				return string.Empty;
			}
		}

		private void SetRemove()
		{
			// Both states use the same icon, so only the background and label tell them apart;
			// here the background is a fixed opaque grey with all three channels at 184.
			FavoriteImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/heartIcon.png", UriKind.Relative));
			FavoriteBackground = new SolidColorBrush(Color.FromArgb(255, 184, 184, 184));
			FavoriteLabel = "Dodaj do ulubionych";
		}

		private void SetAdd()
		{
			FavoriteImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Assets/heartIcon.png", UriKind.Relative));
			// The theme brush is looked up in application resources on each call; the as cast
			// yields null if that entry is not a SolidColorBrush.
			FavoriteBackground = System.Windows.Application.Current.Resources["MainAPThemeColor"] as SolidColorBrush;
			FavoriteLabel = "Ulubiona stacja";
		}

		// command
		private void ToggleFavorite()
		{
			FavoriteAdd(displayObject);
		}

		// refresh favs
		private void FavRefresh()
		{
			// This sets the button from IsFav alone, without touching the list or storage, so it
			// can run on every navigation and every IsFav change.
			if (displayObject.IsFav)
			{
				SetAdd();
				return;
			}

			SetRemove();
		}

		// fav command toggle
		public ICommand FavoriteToggleCommand { get; set; }

		private ImageSource _favoriteImage;
		public ImageSource FavoriteImage
		{
			get { return _favoriteImage; }
			set
			{
				_favoriteImage = value;
				RaisePropertyChanged(() => FavoriteImage);
			}
		}

		private string _favoriteLabel;
		public string FavoriteLabel
		{
			get { return _favoriteLabel; }
			set
			{
				_favoriteLabel = value;
				RaisePropertyChanged(() => FavoriteLabel);
			}
		}

		private SolidColorBrush _favoriteBackground;
		public SolidColorBrush FavoriteBackground
		{
			get { return _favoriteBackground; }
			set
			{
				_favoriteBackground = value;
				RaisePropertyChanged(() => FavoriteBackground);
			}
		}

		public ICommand DetailsEpgCloseCommand { get; set; }

		private bool showEpg;

		// momentary epg list switch command
		private void DetailsEpgSwitch()
		{
			// The setter also raises EpgVisualState, which moves the view between its Main and
			// ShowEpg states.
			ShowEpg = !ShowEpg;
		}

		public bool ShowEpg
		{
			get { return showEpg; }
			set
			{
				showEpg = value;
				RaisePropertyChanged(() => ShowEpg);
				RaisePropertyChanged(() => EpgVisualState);
			}
		}

		/// <summary>
		/// The view's state for ShowEpg; DetailsItemsView binds it to VisualStates.CurrentState,
		/// which moves the view to the named state.
		/// </summary>
		public string EpgVisualState
		{
			get { return showEpg ? "ShowEpg" : "Main"; }
		}

		private void DetailsEpgClose()
		{
			EpgSelected = null;
			// SwitchToEpgDescription is flipped rather than set, both here and in
			// EpgDetailsListView, so the view sees a change on every call. Opening and closing
			// must therefore alternate to keep it in step.
			SwitchToEpgDescription = !SwitchToEpgDescription;
		}
		// epg navigation label
		private string _openEpgDetailsLabel;
		public string OpenEpgDetailsLabel
		{
			get { return _openEpgDetailsLabel; }
			set
			{
				_openEpgDetailsLabel = value;
				RaisePropertyChanged(() => OpenEpgDetailsLabel);
			}
		}

		private bool _isDetailsOpen;
		public bool IsDetailsOpen
		{
			get { return _isDetailsOpen; }
			set
			{
				_isDetailsOpen = value;
				RaisePropertyChanged(() => IsDetailsOpen);
			}
		}

		private CollectionViewSource _epgs;
		public CollectionViewSource Epgs
		{
			get { return _epgs; }
			set
			{
				_epgs = value;
				RaisePropertyChanged(() => Epgs);
			}
		}

		public ICommand DetailsEpgSwitchCommand { get; set; }

		// epg data collection
		private EpgViewData _epgSelected;

		public EpgViewData EpgSelected
		{
			get { return _epgSelected; }
			set
			{
				// The same reference raises no notification; EpgViewData does not overload
				// equality, so this compares instances.
				if (value == _epgSelected)
					return;

				_epgSelected = value;
				RaisePropertyChanged(() => EpgSelected);
			}
		}

		// init and prepare epg collection
		private void InitEpg()
		{
			// A fresh source is built on each navigation, so the previous object's entries and
			// filter handler are dropped. The sort name must match EpgViewData.StartTime, which
			// reads the entry's start.
			Epgs = new CollectionViewSource();
			Epgs.SortDescriptions.Add(new SortDescription("StartTime", ListSortDirection.Ascending));
			Epgs.Filter += Epgs_Filter;
			// DisplayObject.Epgs must be non-null, because createEpgSource calls ForEach on it.
			Epgs.Source = createEpgSource(DisplayObject.Epgs);
			// Any guide selection left from the previously shown object is cleared.
			EpgSelected = null;
			RaisePropertyChanged(() => Epgs);
		}

		private bool switchToEpgDescription;

		public bool SwitchToEpgDescription
		{
			get { return switchToEpgDescription; }
			set
			{
				switchToEpgDescription = value;
				RaisePropertyChanged(() => SwitchToEpgDescription);
			}
		}

		// switch epg list selection to data description
		public ICommand EpgDetailsListViewCommand { get; set; }

		// epg data switch
		private void EpgDetailsListView(EpgViewData epgSelected)
		{
			// Selecting the item that is already selected raises nothing for EpgSelected, but
			// SwitchToEpgDescription still flips.
			EpgSelected = epgSelected;
			RaisePropertyChanged(() => NoDescriptionLabel);
			RaisePropertyChanged(() => NoActualDescriptionLabel);
			SwitchToEpgDescription = !SwitchToEpgDescription;
		}

		// prepare collection
		private IList<EpgViewData> createEpgSource(List<EpgEntry> epgs)
		{
			// 100 is only the starting capacity; the list grows for longer guides.
			var epgView = new List<EpgViewData>(100);
			epgs.ForEach(item => epgView.Add(new EpgViewData { Epg = item}));
			return epgView;
		}

		// filter entries
		private void Epgs_Filter(object sender, FilterEventArgs e)
		{
			// The cut-off is the clock time when each item is filtered. For example, an entry that
			// started at 20:00 is dropped at 20:05 even if it is still on air, while one starting
			// exactly now is kept.
			DateTime now = DateTime.Now;
			EpgViewData epgItem = e.Item as EpgViewData;
			if (epgItem.StartTime >= now)
				e.Accepted = true;
			else
				e.Accepted = false;
		}

		// forwarded displayObject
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

		#region INavigationAware members
		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}

		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			FavRefresh();
			// A handler is added on every navigation; setting DisplayObject removes it from the
			// object shown before.
			displayObject.PropertyChanged += DisplayObjectPropertyChanged;
			// InitEpg reads the guide of the current displayObject, so it runs after that object
			// is in place.
			InitEpg();
			ShowEpg = false;
			RaisePropertyChanged(() => NoActualDescriptionLabel);
			hideChannelsXXX = DataService.GetHideSpecialChannel();

			// The hide status is set before refreshFavs, so the reloaded items pass through
			// FilterData with the current status.
			setHideXXXFilter(hideChannelsXXX);
			refreshFavs();
		}

		private void refreshFavs()
		{
			// Clearing before reloading keeps one entry per stored favourite, instead of appending
			// copies on every navigation or logon.
			favItems.Clear();
			// Only live channels are kept; the paged view filters them further.
			var allFavs = DataService.GetALLAllowdFAVs().Where(item => item.ContentType == ContentType.LIVE);
			FavItems.AddRange(allFavs);
		}

		#endregion

		private void DisplayObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsFav")
				FavRefresh();
		}
		private void setHideXXXFilter(bool state)
		{
			// Any result from ShowXXXMapper other than the enabled value is stored as
			// NONE_SELECTED, which lets FilterData pass every item.
			if (ShowXXXMapper.setHideXXXFilter(state) == FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED)
			{
				hideChannelsXXXFilterStatus = FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED;
			}
			else {
				hideChannelsXXXFilterStatus = FilterNames.NONE_SELECTED;
			}

		}

		// DataGrid filtering
		private bool FilterData(object obj)
		{
			DisplayObject ch = obj as DisplayObject;

			// For example, with the status enabled, an item whose PacketCode is "TV_XXX" is hidden
			// and one with any other code is shown; the comparison is case-sensitive.
			if (hideChannelsXXXFilterStatus != FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED)
				return true;
			else
				if (ch.PacketCode.Equals("TV_XXX"))
					return false;
				else
					return true;
		}

		public void SpecialPackageChanged(bool state)
		{
			setHideXXXFilter(state);
			// The filter depends on a field the paged view cannot observe, so the view must be
			// refreshed to run FilterData again over every item.
			ItemsPaged.Refresh();
		}
	} // class
} // namespace
