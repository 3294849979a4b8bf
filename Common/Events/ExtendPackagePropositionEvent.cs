using System;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published to offer a package; the payload is the item the package would unlock, or null.
    /// </summary>
    public class ExtendPackagePropositionEvent : CompositePresentationEvent<DisplayObject>
    {
    }
}
