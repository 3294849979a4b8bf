using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    /// <summary>
    /// Programme guide: one row per live channel, in display order, with the programmes of the
    /// current EpgControl.Page, paged forwards and backwards.
    /// </summary>
    public class TVChannelsViewModel : CommonViewModel, INavigationAware
    {
        private IDisposable newDataSubscription;
        private IDisposable newDataLoadSubscription;
        private List<DisplayObject> channelsTmp;

        public TVChannelsViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            Channels = new ObservableCollection<TVChannelRow>();
            NextPageCommand = new DelegateCommand(nextPage);
            PrevPageCommand = new DelegateCommand(prevPage);

            // The view is transient, so every opening of the guide starts at page zero, the
            // window around the current time.
            EpgControl.FirstPage();
        }

        public ObservableCollection<TVChannelRow> Channels { get; private set; }

        public ICommand NextPageCommand { get; private set; }

        public ICommand PrevPageCommand { get; private set; }

        public DateTime StartTime
        {
            get { return EpgControl.Page.StartTime; }
        }

        public DateTime StopTime
        {
            get { return EpgControl.Page.StopTime; }
        }

        /// <summary>
        /// The shown window, for example "14.03 09:40 - 13:40".
        /// </summary>
        public string PageTime
        {
            get { return String.Format("{0} - {1}", StartTime.ToString("dd.MM HH:mm"), StopTime.ToString("HH:mm")); }
        }

        private void nextPage()
        {
            EpgControl.NextPage();
            pageChanged();
        }

        private void prevPage()
        {
            EpgControl.PrevPage();
            pageChanged();
        }

        private void pageChanged()
        {
            RaisePropertyChanged(() => StartTime);
            RaisePropertyChanged(() => StopTime);
            RaisePropertyChanged(() => PageTime);
            loadEpg();
        }

        private void subscribeLoadNewData(bool isNewData)
        {
            // A reload replaces the rows, so the old stream is dropped and the list cleared first.
            if (newDataLoadSubscription != null)
                newDataLoadSubscription.Dispose();
            channelsTmp = new List<DisplayObject>();
            Channels.Clear();
            newDataLoadSubscription = DataService.GetDisplayObjectsForTypeObservable(ContentType.LIVE).ObserveOnDispatcher().Subscribe(dispObject => channelsTmp.Add(dispObject),
                                                                                            ex => {},
                                                                                            () =>
                                                                                                {
                                                                                                    // Rows are added in display order once the stream
                                                                                                    // completes, then filled with the page's programmes.
                                                                                                    Channels.AddRange(channelsTmp.OrderBy(item => item.DisplayOrder).Select(item => new TVChannelRow(item)));
                                                                                                    loadEpg();
                                                                                                });
        }

        /// <summary>
        /// Asks the server for the page's guide. The answer covers whole days, so each row keeps
        /// only its channel's programmes that overlap the page, in start order. async void: a
        /// failed request is dropped and leaves the cells empty.
        /// </summary>
        private async void loadEpg()
        {
            DateTime start = EpgControl.Page.StartTime;
            DateTime stop = EpgControl.Page.StopTime;
            List<TVChannelRow> rows = Channels.ToList();
            List<EpgEntry> epg;
            try
            {
                epg = await DataService.GetEpg(start, stop);
            }
            catch (Exception)
            {
                epg = new List<EpgEntry>();
            }

            // An answer for a page already left is dropped; the request for the new page fills
            // the cells.
            if (EpgControl.Page.StartTime != start)
                return;

            foreach (var row in rows)
            {
                int channelId = int.Parse(row.Channel.Id);
                row.Programmes.Clear();
                row.Programmes.AddRange(epg.Where(entry => entry.ChannelId == channelId && entry.EndTime > start && entry.StartTime < stop)
                                           .OrderBy(entry => entry.StartTime)
                                           .Select(entry => new EpgItemViewModel(RegionManager, DataService, EventAggregator, LoginService) { Epg = entry }));
            }
        }

        #region Implementation of INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Stops following new data while the guide is not shown.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (newDataSubscription != null)
                newDataSubscription.Dispose();
            if (newDataLoadSubscription != null)
                newDataLoadSubscription.Dispose();
            newDataSubscription = null;
            newDataLoadSubscription = null;
        }

        /// <summary>
        /// Loads the channels now if data is already loaded, and again after every new load
        /// (logon, logout), on the dispatcher because the handler touches bound collections.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (newDataSubscription != null)
                newDataSubscription.Dispose();
            newDataSubscription = DataService.IsNewDataloadedObservable().Where(item => item).ObserveOnDispatcher().Subscribe(subscribeLoadNewData);
        }

        #endregion
    }

    /// <summary>
    /// One row of the guide: a channel and its programmes in the current page.
    /// </summary>
    public class TVChannelRow
    {
        public TVChannelRow(DisplayObject channel)
        {
            Channel = channel;
            Programmes = new ObservableCollection<EpgItemViewModel>();
        }

        public DisplayObject Channel { get; private set; }

        public ObservableCollection<EpgItemViewModel> Programmes { get; private set; }
    }
}
