/*
 * Draws a 24-hour reminder strip under the programme guide: a row of hour cells, with one icon per
 * reminder placed above it at the point matching its start time. CalendarPanel fetches reminders
 * from DataService for the EpgControl.Page window and builds Label children during measure. It
 * then positions those children during arrange, and the two passes share timeElements and
 * calItemsToDisplay, so arrange relies on the measure before it. Reminder added or deleted events
 * and CalendarView.Refresh force a new layout pass, which rebuilds every child.
 * TimeLineCalendarElementData and EventDescription are the label contents that the named styles
 * bind to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RenbeRia.Silverlight.Play.Common.Models;
using CommonServiceLocator;
using RenbeRia.Silverlight.Play.Common.Services;
using Caliburn.Micro;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Events;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    /// <summary>
    /// Hosts the reminder strip (CalendarPanel) under the programme guide.
    /// </summary>
    public partial class CalendarView : UserControl
    {
        public CalendarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Redraws the strip for the current EpgControl.Page, the same way the panel redraws
        /// itself after a reminder is added or deleted.
        /// </summary>
        public void Refresh()
        {
            TimeLinePanel.InvalidateMeasure();
            TimeLinePanel.InvalidateArrange();
            // UpdateLayout runs the pending measure and arrange right away, so the strip is
            // already rebuilt when Refresh returns.
            TimeLinePanel.UpdateLayout();
        }
    }

    public class CalendarPanel : Panel
    {
        /// <summary>
        /// Fixed sizes shared by all panels, set in the static constructor: timeline row 30, icon
        /// row 25, icon 20 by 20.
        /// </summary>
        internal static double calTimeLineElemHeight;
        internal static double calendarEventElementHeight;
        internal static double calendarEventIconElementHeight;
        DataService dataService = null;
        IEventAggregator eventAggregator;
        /// <summary>
        /// Hour cells and icon labels from the last measure; ArrangeOverride positions exactly
        /// these lists.
        /// </summary>
        List<Label> timeElements = new List<Label>();
        List<CalendarItem> calItems = new List<CalendarItem>();
        List<Label> calItemsToDisplay = new List<Label>();
        internal static double calendarEventIconElementWidth;


        public CalendarPanel()
        {
            // In the designer no services are resolved, so dataService stays null and the measure
            // and arrange work is skipped.
            if (!Execute.InDesignMode)
            {
                dataService = ServiceLocator.Current.GetInstance<DataService>();
                eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                // Handlers are marshalled to the UI thread because they call layout methods on
                // this panel.
                eventAggregator.GetEvent<EventAddedToCalendar>().Subscribe(eventAddedToCalendar,ThreadOption.UIThread);
                eventAggregator.GetEvent<EventDeletedFromCalendar>().Subscribe(eventDeletedFromCalendar, ThreadOption.UIThread);
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Every measure throws away all children and rebuilds them, so repeated layout passes
            // never pile up duplicates.
            this.Children.Clear();
            calItemsToDisplay.Clear();

            if (!Execute.InDesignMode)
            {
                if (EpgControl.Page != null)
                {
                    // When Page is null, calItems keeps its previous list, but
                    // createTimeLineElements then returns no cells and arrange places nothing.
                    calItems = dataService.CalendarItems(EpgControl.Page.StartTime, EpgControl.Page.StopTime);

                    //Create dynamically calendar event icons
                    calItems.ForEach(item =>
                    {
                        Label eventIconElem = new Label()
                        {
                            Content = new EventDescription() { Item = item, Width = calendarEventIconElementWidth, Height = calendarEventIconElementHeight },
                            Style = Application.Current.Resources["CalendarEventTimeLineElementStyle"] as Style,
                        };
                        this.Children.Add(eventIconElem);
                        calItemsToDisplay.Add(eventIconElem);

                        eventIconElem.Measure(new Size(calendarEventIconElementWidth, calendarEventIconElementHeight));
                    });
                }

                // The available width is split into 24 equal hour cells, for example 960 wide
                // gives cells 40 wide.
                double hourWidth = availableSize.Width / 24;
                timeElements = createTimeLineElements(hourWidth,calItems);
                
                //Create Timeline
                timeElements.ForEach(item =>
                {
                    Children.Add(item);
                    item.Measure(new Size(hourWidth, calTimeLineElemHeight));
                });
            }

            // An infinite width or height cannot be returned as a desired size, so the width falls
            // back to the hour cells' own widths and the height to the fixed timeline row plus icon
            // row.
            if (double.IsInfinity(availableSize.Width) || double.IsInfinity(availableSize.Height))
                return new Size(double.IsInfinity(availableSize.Width) ? timeElements.Sum(item => item.DesiredSize.Width) : availableSize.Width, calTimeLineElemHeight + calendarEventElementHeight);
            else
                return availableSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double currentX = 0;
      
            if (!Execute.InDesignMode)
            {
                //Layout the timeline first
                if (timeElements.Any())
                {
                    timeElements.ForEach(item =>
                    {
                        // Hour cells sit below the icon row, at y equal to
                        // calendarEventElementHeight, and run left to right by their measured
                        // widths.
                        item.Arrange(new Rect(currentX, calendarEventElementHeight, item.DesiredSize.Width, item.DesiredSize.Height));
                        currentX += item.DesiredSize.Width;
                    });
                    currentX = 0;

                    // and than layout the calendar event icons in the correct position
                    calItemsToDisplay.ForEach(item =>
                    {
                        EventDescription eventDescr = item.Content as EventDescription;
                        // Minutes since the first cell's hour, scaled to pixels over the 1440
                        // minutes of a day, less half the icon width to centre it. Example: first
                        // cell 18:00, reminder 19:30, width 960: 90 × 960 / 1440 = 60, minus 10
                        // gives 50.
                        double elementOffsetX = (eventDescr.StartTime - (timeElements[0].Content as TimeLineCalendarElementData).Timestamp).TotalMinutes * finalSize.Width / 1440 - calendarEventIconElementWidth / 2;
                        // With heights 25 and 20 this is 5, so each icon's bottom edge touches the
                        // top of the timeline row.
                        double elementOffsetY = calendarEventElementHeight - calendarEventIconElementHeight;
                        item.Arrange(new Rect(elementOffsetX,elementOffsetY , item.DesiredSize.Width, item.DesiredSize.Height));
                    });
                }
            }
            return finalSize;
        }

        
        private List<Label> createTimeLineElements(double hourWidth, List<CalendarItem> CalItems)
        {
            //If EpgPage not yet created
            if (EpgControl.Page == null)
                return new List<Label>();

            // The page start is cut down to a whole hour, so 18:45 becomes 18:00 and every cell
            // begins on the hour.
            DateTime timeStamp = EpgControl.Page.StartTime.Date + TimeSpan.FromHours(EpgControl.Page.StartTime.Hour);

            List<Label> elements = new List<Label>();
            for (int i = 0; i < 24; ++i)
            {
                DateTime itemStartTime = timeStamp + TimeSpan.FromHours(i);
             
                Label item = new Label()
                {
                    Content = new TimeLineCalendarElementData() 
                    { 
                        Timestamp = itemStartTime, 
                        CalItems = findCalItemsInTimeLine(CalItems,itemStartTime), 
                        Width = hourWidth,
                        Height = calTimeLineElemHeight,
                        Background = (timeStamp + TimeSpan.FromHours(i)).Date > timeStamp.Date ? new SolidColorBrush(Colors.Gray) : new SolidColorBrush(Colors.LightGray),
                     },
                    Style = Application.Current.Resources["CalendarTimeLineElementStyle"] as Style,
                };
                elements.Add(item);
            }

            return elements;
        }

        private List<CalendarItem> findCalItemsInTimeLine(List<CalendarItem> CalItems, DateTime elemStartTime)
        {
            // Half-open interval from the cell start to one hour later, so a reminder at exactly
            // 19:00 counts only in the 19:00 cell.
            return CalItems.Where(item => item.StartTime >= elemStartTime && item.StartTime < (elemStartTime + TimeSpan.FromHours(1))).ToList<CalendarItem>();
        }
     
        /// <summary>
        /// The added item is not inserted directly; a full re-measure reloads every reminder from
        /// DataService for the current page.
        /// </summary>
        public void eventAddedToCalendar(CalendarItem calItem)
        {
            InvalidateMeasure();
            InvalidateArrange();
            UpdateLayout();
        }

        /// <summary>
        /// Removal works the same way: the rebuilt strip simply no longer gets the deleted item
        /// from DataService.
        /// </summary>
        public void eventDeletedFromCalendar(CalendarItem calItem)
        {
            InvalidateMeasure();
            InvalidateArrange();
            UpdateLayout();
        }

        static CalendarPanel()
        {            
            calTimeLineElemHeight = 30;
            calendarEventElementHeight = 25;
            calendarEventIconElementHeight = 20;
            calendarEventIconElementWidth = 20;

        }
    }


    public class TimeLineCalendarElementData
    {
        public List<CalendarItem> CalItems { get; set; }
        /// <summary>
        /// Shows the count in parentheses, for example three reminders give "(3)", and an empty
        /// list gives an empty string.
        /// </summary>
        public string EventsCount { get { return CalItems.Any() ? String.Format("({0})",CalItems.Count.ToString()) : string.Empty; } }
        public double Height { get; set; }
        public double Width { get; set; }
        public string Text { get { return Timestamp.ToString("HH:mm"); } }
        public DateTime Timestamp { get; set; }
        public Brush Background { get; set; }
        public List<string> CalItemsDesc
        {
            get
            {
                List<string> desc = new List<string>();
                CalItems.ForEach(item =>
                    {
                        // Each line reads start time, channel and quoted title, for example
                        // 19:30/channel/"Title".
                        desc.Add(item.StartTime.ToString("HH:mm")+"/"+item.ChannelName+"/" + String.Format("\"{0}\"",item.Title));
                    });
                return desc;
            }
        }

        public string Date
        {
            get
            {
                DateTime day = Timestamp;
                DateTime hour = Timestamp;
                // The day label appears only on the midnight cell, the 23:00 cell and the first
                // cell, whose hour equals the page start hour. It reads EpgControl.Page, so the
                // page must exist when this is bound.
                if (day.Hour == 0 || hour.Hour == 23 || Timestamp.Hour == EpgControl.Page.StartTime.Hour)
                    return day.ToString("dd.MM");
                else
                    return string.Empty;
            }
        }
    }


    public class EventDescription
    {
        public CalendarItem Item { get; set; }
        public DateTime StartTime { get { return Item.StartTime; } }
        public DateTime StopTime { get { return Item.StopTime; } }
        public string Channel { get { return Item.ChannelName; } }
        public Brush Background { get; set; }
        public string Title { get { return Item.Title; } }
        /// <summary>
        /// Uses the current culture's short time format, so the result differs from the fixed HH:mm
        /// used in the timeline cells.
        /// </summary>
        public string ElapsedTime { get { return String.Format("{0} - {1}", Item.StartTime.ToShortTimeString(), Item.StopTime.ToShortTimeString()); } }
        public string Date { get { return Item.StartTime.ToShortDateString(); } }
        public string Description { get { return Item.Description; } }
        public double Width { get; set; }
        public double Height { get; set; }
    }


    
}
