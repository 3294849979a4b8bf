/*
 * Keeps up to three randomly chosen entries from the data service's Recommended list in Items,
 * reshuffles them on a timer, and publishes a clicked entry to the details view through
 * GoToDetailsEvent. The constructor fills Items once and then starts a two-second timer. Each tick
 * that finds entries switches to a twenty-second timer and reshuffles. A Reinitialize event puts
 * the two-second interval back. Items is replaced as a whole rather than edited, so bindings see a
 * property change.
 */
namespace RenbeRia.Silverlight.Play.Common.Recommended
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;

    using RenbeRia.Silverlight.Play.Common.Events;
    using RenbeRia.Silverlight.Play.Common.Services;
    using RenbeRia.Silverlight.Play.Common.Utils;

    public class RecommendedViewModel : CommonViewModel
    {
        /// <summary>
        /// Starts empty and non-null, and stays that way if Recommended is empty at construction.
        /// </summary>
        private ObservableCollection<DisplayObject> _items = new ObservableCollection<DisplayObject>();

        /// <summary>
        /// Only one timer runs at a time, because each replacement stops the previous timer first.
        /// </summary>
        private DispatcherTimer recommendedTimer;

        public RecommendedViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            GoToDetails = new DelegateCommand<DisplayObject>(goToDetails);
            RandomizeRecommended();
            SetRecommendedRandomTimer();
            // Each Reinitialize event stops the running timer and starts a two-second one.
            EventAggregator.GetEvent<Reinitialize>().Subscribe(restartTimer, ThreadOption.UIThread);
        }

        /// <summary>
        /// The bool payload of Reinitialize is ignored.
        /// </summary>
        public void restartTimer(bool obj)
        {
            SetRecommendedRandomTimer();
        }

        private void SetRecommendedRandomTimer()
        {
            if (recommendedTimer != null)
                recommendedTimer.Stop();
            recommendedTimer = new DispatcherTimer();
            recommendedTimer.Interval = TimeSpan.FromSeconds(2);
            recommendedTimer.Tick += RecommendedTimerTick;
            recommendedTimer.Start();
        }

        private void RecommendedTimerTick(object sender, EventArgs e)
        {
            // While Recommended is empty, the two-second timer keeps running, so the list is
            // checked every two seconds. Each tick that finds entries creates a new twenty-second
            // timer.
            if (DataService.Recommended.Any())
            {
                if (recommendedTimer != null)
                    recommendedTimer.Stop();
                recommendedTimer = new DispatcherTimer();
                recommendedTimer.Interval = TimeSpan.FromSeconds(20);
                recommendedTimer.Tick += RecommendedTimerTick;
                recommendedTimer.Start();
            }
            // This runs on every tick. On an empty list it returns without touching Items.
            RandomizeRecommended();
        }

        private void RandomizeRecommended()
        {
            var randomized = new ObservableCollection<DisplayObject>();
            var random = new Random();
            var count = DataService.Recommended.Count;
            if (count == 0)
                return;
            // Picks min(3, count) entries. With 5 entries it picks three; with 2 it picks both, in
            // random order.
            for (int i = 0; i < Math.Min(3, count); i++)
            {
                var index = random.Next(0, count);
                var dObject = DataService.Recommended[index];
                // Redraws until the entry is not already chosen, so Items holds entries that are
                // distinct by Contains.
                while(randomized.Contains(dObject))
                {
                    index = random.Next(0, count);
                    dObject = DataService.Recommended[index];
                }

                randomized.Add(DataService.Recommended[index]);
            }
            // The setter raises PropertyChanged, so the view rebinds to the new collection.
            Items = randomized;
        }

        public ObservableCollection<DisplayObject> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public ICommand GoToDetails { get; set; }

        private void goToDetails(DisplayObject dObject)
        {
            // The clicked object is both the active item and the whole filtered list, so details
            // gets a one-element list.
            SelectedDetailsItems detailsItem = new SelectedDetailsItems() { ActiveDisplayObject = dObject, FilteredDisplayObjects = new[] { dObject }.ToList() };
            EventAggregator.GetEvent<GoToDetailsEvent>().Publish(detailsItem);
        }
    }
}
