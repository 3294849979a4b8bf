using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published to leave full screen; the payload is an untyped object.
    /// </summary>
    public class CloseFullScreenEvent : CompositePresentationEvent<Object>
    {
    }
}
