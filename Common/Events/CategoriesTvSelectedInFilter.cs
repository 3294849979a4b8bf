using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when a filter of the channel list is chosen.
    /// </summary>
    public class CategoriesTvSelectedInFilter : CompositePresentationEvent<FilterData>
    {
    }
}
