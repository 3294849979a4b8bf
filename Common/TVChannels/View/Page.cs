/*
 * Keeps a paged schedule window that NextPage and PrevPage shift by one page width. The limits are
 * recomputed from DateTime.Now on each check, so they move with the clock: NextPage undoes a step
 * that reaches the last allowed start, and PrevPage snaps back to page zero once the window
 * contains or lies before now.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    /// <summary>
    /// Schedule window of PageHoursWidthHours hours; page zero always contains the current time,
    /// shifted back by delta.
    /// </summary>
    class Page
    {
        static int pageHoursWidthHours = 4;

        private DateTime startTime;
        private DateTime stopTime;

        /// <summary>
        /// Field initializers run before the constructor, so page zero uses 20 minutes; a later
        /// change only affects isLastPage and the PrevPage reset.
        /// </summary>
        public TimeSpan delta = TimeSpan.FromMinutes(20);
        static int MaxPages = 6;
        TimeSpan pageHoursWidth = TimeSpan.FromHours(pageHoursWidthHours);

        public Page()
        {
            var now = DateTime.Now;
            this.stopTime = now + pageHoursWidth - delta;
            this.startTime = now - delta;
        }
      
        public void NextPage()
        {
            this.startTime += pageHoursWidth;
            this.stopTime += pageHoursWidth;

            // With 4-hour pages, 6 pages and a 20-minute delta, the last start is now + 19h40m, so
            // a step that reaches it is undone and the start stays at about now + 15h40m at most.
            if (isLastPage())
            {
                this.startTime -= pageHoursWidth;
                this.stopTime -= pageHoursWidth;
            }
        }

        public void PrevPage()
        {
            this.startTime -= pageHoursWidth;
            this.stopTime -= pageHoursWidth;

            if(isPageZero())
            {
                var now = DateTime.Now;
                this.stopTime = now + pageHoursWidth - delta;
                this.startTime = now - delta;
            }
        }

        /// <summary>
        /// Checks if the current page is the last one
        /// </summary>
        /// <returns></returns>
        private bool isLastPage()
        {
            var now = DateTime.Now;
            var lastPageBegin = now + TimeSpan.FromHours(pageHoursWidthHours * MaxPages) - pageHoursWidth - delta;
            if (startTime >= lastPageBegin)
                return true;
            return false;
        }

        public DateTime StartTime
        {
            get
            {
                return startTime;
            }

        }

        public DateTime StopTime
        {
            get
            {
                return stopTime;
            }

        }

        public bool isPageZero()
        {
            var now = DateTime.Now;
            // A window that starts or ends exactly at now matches neither test, so it is not
            // counted as page zero.
            if ((StartTime < now && StopTime > now) || (StopTime < now))
                return true;
            else
                return false;
        }  

        public static int PageHoursWidthHours
        {
            get { return Page.pageHoursWidthHours; }
        }
    }
}
