/*
 * Holds string constants for view names and region names, so code can name them by field instead
 * of repeating literals.
 */
namespace RenbeRia.Silverlight.Play.Common
{
    /// <summary>
    /// These are const fields, so their values are copied into every assembly that uses them.
    /// Changing a value means rebuilding those callers.
    /// </summary>
    public class RegionsNames
    {
        /// <summary>
        /// Up to Regulamin2View, most fields end in View and hold their own name as the value.
        /// </summary>
        public const string ItemsInCategoryView = "ItemsInCategoryView";

        public const string PlayerView = "PlayerView";

        public const string BannerView = "BannerView";

        public const string SGView = "SGView";

        public const string MainContentView = "MainContentView";

        public const string LogonView = "LogonView";

        public const string VodItemsView = "VodItemsView";

        public const string CamerasItemsView = "CamerasItemsView";

        public const string FavItemsView = "FavItemsView";

        public const string FavControlView = "FavControlView";

        public const string MainBusyInitializeView = "MainBusyInitializeView";

        public const string CategoriesView = "CategoriesView";

        public const string VodCategoriesView = "VodCategoriesView";

        public const string CamCategoriesView = "CamCategoriesView";

        public const string FavCategoriesView = "FavCategoriesView";

        public const string RecommendedView = "RecommendedView";

        public const string DetailsView = "DetailsView";

        public const string Details2View = "Details2View";

        public const string SearchView = "SearchView";

        public const string SettingsView = "SettingsView";

        public const string DetailsItemsView = "DetailsItemsView";

        public const string VODDetailsItemsView = "VODDetailsItemsView";

        public const string CAMDetailsItemsView = "CAMDetailsItemsView";

        public const string MenuBarView = "MenuBarView";

        public const string RegulaminView = "RegulaminView";

        public const string UnregisterDevView = "UnregisterDevView";

        public const string TVChannelsView = "TVChannelsView";

        public const string UnregisterDev2View = "UnregisterDev2View";

        public const string EPGCategoriesView = "EPGCategoriesView";

        public const string EventReminderView = "EventReminderView";

        /// <summary>
        /// From here, several values drop the View suffix of their field. For example, Z2PageView
        /// holds "Z2Page" and AllPackagesView holds "AllPackages". Any lookup by string sees the
        /// value, not the field name.
        /// </summary>
        public const string Z2PageView = "Z2Page";

        public const string AllPackagesView = "AllPackages";

        public const string Z3PageView = "Z3Page";

        public const string Z4PageView = "Z4Page";

        public const string Z6PageView = "Z6Page";

        public const string Z7PageView = "Z7Page";

        /// <summary>
        /// PakietyView and PakietView differ by one letter in both name and value, and they are
        /// separate entries.
        /// </summary>
        public const string PakietyView = "Pakiety";

        public const string PakietView = "Pakiet";

        public const string PromotionCodeView = "PromotionCodeView";

        /// <summary>
        /// Plus18Page has no View suffix, but its value matches its name.
        /// </summary>
        public const string Plus18Page = "Plus18Page";

        /// <summary>
        /// Regulamin, RegulaminInApp, RegulaminView and Regulamin2View are four distinct strings
        /// that must not be used in place of one another.
        /// </summary>
        public const string Regulamin = "Regulamin";

        public const string RegulaminInApp = "RegulaminInApp";

        /// <summary>
        /// CloseWindows and EmptyView follow the same pattern: each value equals its field name.
        /// </summary>
        public const string CloseWindows = "CloseWindows";

        public const string LogonStatsInfoView = "LogonStatsInfoView";

        public const string EmptyView = "EmptyView";

        public const string About2View = "About2View";

        public const string Regulamin2View = "Regulamin2View";
        
        /// <summary>
        /// Region names start here. Each field ends in Region, and its value equals its name.
        /// </summary>
        public const string ContentRegion = "ContentRegion";

        public const string SecondaryRegion = "SecondaryRegion";

        public const string BannerRegion = "BannerRegion";

        public const string LogonRegion = "LogonRegion";

        public const string SearchRegion = "SearchRegion";

        public const string BookmarksRegion = "BookmarksRegion";

        public const string MainContentRegion = "MainContentRegion";

        public const string WatchedItemsRegion = "WatchedItemsRegion";

        public const string PolecaneRegion = "PolecaneRegion";

        public const string EPGRegion = "EPGRegion";

        public const string CommandRegion = "CommandRegion";

        public const string FavContentRegion = "FavContentRegion";

        public const string DetailsRegion = "DetailsRegion";

        /// <summary>
        /// Three recommended regions exist (TV, VOD and Cam). Each is a separate string from the
        /// others.
        /// </summary>
        public const string RecommendedTVRegion = "RecommendedTVRegion";

        public const string PlayerRegion = "PlayerRegion";

        public const string RecommendedVODRegion = "RecommendedVODRegion";

        public const string RecommendedCamRegion = "RecommendedCamRegion";

        public const string DescriptionRegion = "DescriptionRegion";

        /// <summary>
        /// The names ending in 2 are distinct from BannerRegion, LogonRegion and SearchRegion, so a
        /// view registered in one does not appear in the other.
        /// </summary>
        public const string BannerRegion2 = "BannerRegion2";

        public const string LogonRegion2 = "LogonRegion2";

        public const string SearchRegion2 = "SearchRegion2";
    }
}
