/*
 * Declares a Prism aggregator event with a long payload, which PlayerLogger records as downloaded
 * bytes.
 */
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Logging.Events
{
    public class DataDownloadedViewEvent : CompositePresentationEvent<long>
    {
    }
}
