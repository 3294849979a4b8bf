/*
 * Wraps one EpgEntry for binding in the guide list and lets the user add it to or remove it from
 * the calendar through the DataService taken from the service locator. CalendarImage asks
 * DataService on each read and remembers the match in calendarItem. AddedDeletedFromCalendar then
 * uses that to choose between delete and save.
 */
using System;
using RenbeRia.Silverlight.Play.Common.Models;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using RenbeRia.Silverlight.Play.Common.Services;
using Microsoft.Practices.Prism.Commands;
using System.Runtime.CompilerServices;

namespace RenbeRia.Silverlight.Play.TV.Views
{	
	public class EpgViewData : NotificationObject
	{
		public EpgEntry Epg { get; set; }

		private DataService dataService;

		public EpgViewData()
		{
			dataService = ServiceLocator.Current.GetInstance<DataService>();
			AddedDeletedFromCalendarCommand = new DelegateCommand<EpgViewData>(AddedDeletedFromCalendar);
		}

		public string Description
		{
			get { return Epg.Description; }
		}

		public DateTime StartTime
		{
			get { return Epg.StartTime; }
		}

		public string BeginShortTime
		{
			get { return Epg.BeginShortTime; }
		}

		public string Title
		{
			get { return Epg.Title; }
		}

		private CalendarItem calendarItem = null;

		public string CalendarImage
		{
			get
			{
				// This getter has a side effect: the command relies on it having been read to know
				// whether the entry is already in the calendar.
				calendarItem = dataService.IsEpgEntryInCalendar(Epg);
				if (calendarItem != null)
					return "/Assets/addedToCalendarIcon.png";
				return "/Assets/calendar_icon_szara.png";
			}
			set
			{
				// The value is ignored; setting it only asks the view to read the getter again.
				RaisePropertyChanged(() => CalendarImage);
			}
		}

		public System.Windows.Input.ICommand AddedDeletedFromCalendarCommand
		{
			get;
			set;
		}

		public async void AddedDeletedFromCalendar(EpgViewData data)
		{
			if (this.calendarItem != null)
			{
				// Failures are swallowed, so calendarItem and the icon stay as they were; the same
				// holds for the save branch below.
				try
				{
					await dataService.DeleteCalendarItem(calendarItem);
					calendarItem = null;
					RaisePropertyChanged(() => CalendarImage);
				}
				catch (Exception)
				{

				}
			}
			else //add epg to calendar
			{
				if (calendarItem == null)
				{
					var newCalendarItem = new CalendarItem
					{
						StartTime = Epg.StartTime,
						StopTime = Epg.EndTime,
						ChannelId = Epg.ChannelId.ToString(),
						Title = Epg.Title,
						Description = Epg.Description
					};

					try
					{
						await dataService.SaveCalendarItem(newCalendarItem);
						this.calendarItem = newCalendarItem;
						RaisePropertyChanged(() => CalendarImage);
					}
					catch(Exception)
					{

					}
				}
			}
		}		
	}
}
