using System;
using System.Collections.Generic;
using RenbeRia.Silverlight.Play.Common.Models;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published with the categories that hold films.
    /// </summary>
    public class ActiveCategoriesVod : CompositePresentationEvent<IEnumerable<Category>>
    {
    }
}
