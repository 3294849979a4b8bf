using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published to leave the details screen.
    /// </summary>
    public class GoToDetailsReturnEvent : CompositePresentationEvent<Object>
    {
    }
}
