using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when a filter of the film list is chosen.
    /// </summary>
    public class CategoriesVodSelectedInFilter : CompositePresentationEvent<FilterData>
    {
    }
}
