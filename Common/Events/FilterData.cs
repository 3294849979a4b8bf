using System.Collections.Generic;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    /// <summary>
    /// A filter chosen in a category bar: the chosen categories (none for "All") and the flags.
    /// </summary>
    public class FilterData
    {
        public FilterData()
        {
            Categories = new List<Category>();
        }

        public List<Category> Categories { get; set; }

        public FilterNames FilterCode { get; set; }
    }
}
