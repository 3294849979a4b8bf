using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when an anonymous user asks for something that needs a logon.
    /// </summary>
    public class NotLoggedUserAccessEvent : CompositePresentationEvent<Object>
    {
    }
}
