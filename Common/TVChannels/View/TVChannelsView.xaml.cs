using System.ComponentModel;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    /// <summary>
    /// Programme guide shown in WatchedItemsRegion for the EPG tab: channels by programmes of
    /// the current page, the page buttons and the reminder strip.
    /// </summary>
    public partial class TVChannelsView : UserControl, IRegionMemberLifetime
    {
        public TVChannelsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unity injects this property after construction; the view model becomes the DataContext,
        /// so XAML bindings resolve against it.
        /// </summary>
        [Dependency]
        public TVChannelsViewModel ViewModel
        {
            get { return DataContext as TVChannelsViewModel; }
            set
            {
                DataContext = value;
                value.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// The reminder strip reads EpgControl.Page itself, so it is redrawn each time the page
        /// moves.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PageTime")
                ReminderTimeLine.Refresh();
        }

        /// <summary>
        /// False, so Prism removes the view from its region once another view replaces it; the
        /// next visit gets a new view (registered transient) that starts at page zero.
        /// </summary>
        public bool KeepAlive
        {
            get { return false; }
        }
    }
}
