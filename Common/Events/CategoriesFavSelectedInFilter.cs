using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when a filter of the favourites list is chosen.
    /// </summary>
    public class CategoriesFavSelectedInFilter : CompositePresentationEvent<FilterData>
    {
    }
}
