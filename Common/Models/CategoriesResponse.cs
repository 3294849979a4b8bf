/*
 * JSON reply with a category list; IsError is true when error is non-empty, whatever
 * categoriesdata holds.
 */
using System.Collections.Generic;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class CategoriesResponse
    {
        public string error;
        public IList<Category> categoriesdata { get; set; }

        public bool IsError()
        {
            return !string.IsNullOrEmpty(error);
        }
    }
}
