/*
 * Prism aggregator event whose subscribers receive a bool; it adds nothing.
 */
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    public class SpecialPackageChangedEvent : CompositePresentationEvent<bool>
    {
    }
}
