using System;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when the details screen shows an item; the module owning its kind shows its description.
    /// </summary>
    public class CurrentlyDisplayedObject : CompositePresentationEvent<DisplayObject>
    {
    }
}
