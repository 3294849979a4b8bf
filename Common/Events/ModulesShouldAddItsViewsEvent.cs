using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published by the shell once its regions are placed after a logon; each module then adds its views.
    /// </summary>
    public class ModulesShouldAddItsViewsEvent : CompositePresentationEvent<UserLogonEventData>
    {
    }
}
