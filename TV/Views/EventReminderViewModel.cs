/*
 * Builds the reminder list: each item DataService returns for the moment 15 minutes ahead is
 * wrapped in an EventDescView, which exposes its fields and its HH:mm times as strings for
 * binding.
 */
using System;
using System.Collections.Generic;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    public class EventReminderViewModel : CommonViewModel
    {
        public EventReminderViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {

        }

        public List<EventDescView> ItemsInCalendar
        {
            get
            {
                // Recomputed on every read, so each binding refresh queries the service again with
                // the current time.
                var calItems = DataService.CalendarItems(DateTime.Now + TimeSpan.FromMinutes(15));
                var viewEvents = new List<EventDescView>();
                calItems.ForEach(item=>viewEvents.Add(new EventDescView {CalendarItem = item}));
                return viewEvents;
            }
        }
    }

    public class EventDescView
    {
        /// <summary>
        /// Must be set before any other property is read, since all of them go through it.
        /// </summary>
        public CalendarItem CalendarItem { get; set; }

        public string StartTime
        {
            get { return CalendarItem.StartTime.ToString("HH:mm"); }
        }

        public string Duration
        {
            get
            {
                var start = CalendarItem.StartTime;
                // A start of 20:00 and a stop of 21:30 gives "20:00 - 21:30"; HH is the 24-hour
                // clock.
                return String.Format("{0} - {1}", start.ToString("HH:mm"), CalendarItem.StopTime.ToString("HH:mm"));
            }
        }

        public string Title
        {
            get { return CalendarItem.Title; }
        }

        public string ChannelName
        {
            get { return CalendarItem.ChannelName; }
        }

        public string Description
        {
            get { return CalendarItem.Description; }
        }
    }
}
