using System;
using System.Collections;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when an item is opened; the details controller shows it in the player.
    /// </summary>
    public class GoToDetailsEvent : CompositePresentationEvent<SelectedDetailsItems>
    {
    }

    /// <summary>
    /// The item to open and the list it was chosen from (a list, an array or a paged view).
    /// </summary>
    public class SelectedDetailsItems
    {
        public DisplayObject ActiveDisplayObject { get; set; }

        public IEnumerable FilteredDisplayObjects { get; set; }
    }
}
