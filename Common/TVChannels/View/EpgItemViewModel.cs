using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    /// <summary>
    /// One programme cell of the guide (EpgItemView). Epg must be set before the view reads any
    /// property, or they throw.
    /// </summary>
    public class EpgItemViewModel : CommonViewModel
    {
        // State names as EpgItemView.xaml declares them, spelling included.
        private const string BlackoutEnabledState = "BlackoutEnabled";
        private const string BlackoutDisabledState = "BlackoutDispabled";
        private string visualState;

        public EpgItemViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
        }

        public EpgEntry Epg { get; set; }

        public string Title
        {
            get { return Epg.Title; }
        }

        /// <summary>
        /// True when the server marks the programme as not licensed for broadcast.
        /// </summary>
        public bool IsBlackout
        {
            get { return Epg.IsBlackout; }
        }

        /// <summary>
        /// The view's state for the blackout flag; EpgItemView binds it to
        /// VisualStates.CurrentState, which moves the view to the named state. Null until
        /// refreshData runs, so the first move happens once the view is loaded.
        /// </summary>
        public string VisualState
        {
            get { return visualState; }
            private set
            {
                visualState = value;
                RaisePropertyChanged(() => VisualState);
            }
        }

        /// <summary>
        /// Called by the view on Loaded: reads the entry again into the title and the blackout
        /// state.
        /// </summary>
        public void refreshData()
        {
            RaisePropertyChanged(() => Title);
            RaisePropertyChanged(() => IsBlackout);
            VisualState = IsBlackout ? BlackoutEnabledState : BlackoutDisabledState;
        }
    }
}
