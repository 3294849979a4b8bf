using System;
using RenbeRia.Silverlight.Play.Common.Models;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when a programme reminder was removed.
    /// </summary>
    public class EventDeletedFromCalendar : CompositePresentationEvent<CalendarItem>
    {
    }
}
