/*
 * Prism aggregator events for logon outcomes: the two success events share a payload holding a
 * login and a name, while the error event's payload adds a message, an end date and an auto-logon
 * flag.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    
    public class UserLogonCompletedEvent : CompositePresentationEvent<UserLogonEventData>
    {
    }

    /// <summary>
    /// A separate event type, so its subscribers are notified apart from those of
    /// UserLogonCompletedEvent.
    /// </summary>
    public class UserLogonCompleted2Event : CompositePresentationEvent<UserLogonEventData>
    {  
    }

    public class UserLogonEventData
    {
        public string Login { get; set; }
        public string Name { get; set; }
    }

    public class UserLogonErrorEvent: CompositePresentationEvent<UserLogonErrorEventData>
    {  
    }

    public class UserLogonErrorEventData
    {
        public string Login { get; set; }
        public string Name { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsFromAutoLogon { get; set; }
    }
}
