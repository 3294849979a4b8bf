/*
 * Holds a FilterNames value in a single settable property.
 */
namespace RenbeRia.Silverlight.Play.Common.Utils
{
    public class FilterNamesWrapper
    {
        public FilterNames FilterNames { get; set; }
         
   }
}
