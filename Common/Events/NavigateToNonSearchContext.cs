using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when the user leaves the search for another screen.
    /// </summary>
    public class NavigateToNonSearchContext : CompositePresentationEvent<Object>
    {
    }
}
