using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published to close the favourites list; the payload is an untyped object.
    /// </summary>
    public class CloseFav : CompositePresentationEvent<Object>
    {
    }
}
