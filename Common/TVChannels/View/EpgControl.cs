namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    /// <summary>
    /// Owns the programme guide's current window. The guide grid (TVChannelsViewModel) and the
    /// reminder strip (CalendarPanel) both read Page; it stays null until the guide opens its
    /// first page.
    /// </summary>
    public static class EpgControl
    {
        private static Page page;

        /// <summary>
        /// The window the guide shows now, PageHoursWidthHours hours long.
        /// </summary>
        internal static Page Page
        {
            get { return page; }
        }

        /// <summary>
        /// Starts again at page zero, the window around the current time (see Page).
        /// </summary>
        public static void FirstPage()
        {
            page = new Page();
        }

        /// <summary>
        /// Moves the window one page later; Page keeps it from running past the last page.
        /// </summary>
        public static void NextPage()
        {
            page.NextPage();
        }

        /// <summary>
        /// Moves the window one page earlier; Page snaps it back to page zero once it reaches
        /// the current time.
        /// </summary>
        public static void PrevPage()
        {
            page.PrevPage();
        }
    }
}
