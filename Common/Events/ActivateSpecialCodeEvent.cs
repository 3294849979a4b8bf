using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published to open the promotion code entry.
    /// </summary>
    public class ActivateSpecialCodeEvent : CompositePresentationEvent<Object>
    {
    }
}
