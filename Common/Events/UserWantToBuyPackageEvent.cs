/*
 * Prism aggregator event carrying an object payload, adding no members.
 */
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    public class UserWantToBuyPackageEvent : CompositePresentationEvent<object>
    {  
    }
}
