using System;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when the main screen switches to another kind of content.
    /// </summary>
    public class MainContentTypeEvent : CompositePresentationEvent<MainContentTypeEventIdentifier>
    {
    }

    public class MainContentTypeEventIdentifier
    {
        public MainViewTypes View { get; set; }
    }
}
