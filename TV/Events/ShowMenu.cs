/*
 * Prism aggregator event whose subscribers receive a single bool payload.
 */
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.TV.Events
{
    public class ShowMenu: CompositePresentationEvent<bool>
    {
    }
}
