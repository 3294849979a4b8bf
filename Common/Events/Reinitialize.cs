using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// Published when the data was loaded anew.
    /// </summary>
    public class Reinitialize : CompositePresentationEvent<bool>
    {
    }
}
