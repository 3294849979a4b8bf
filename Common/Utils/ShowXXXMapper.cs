/*
 * Maps the boolean hide flag to a filter value: true gives the hide-enabled filter, false gives
 * NONE_SELECTED.
 */
using RenbeRia.Silverlight.Play.Common.Models;

namespace RenbeRia.Silverlight.Play.Common.Utils
{
    public static class ShowXXXMapper
    {
        public static FilterNames setHideXXXFilter(bool state)
        {
            return state? FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED: FilterNames.NONE_SELECTED;
        }
    }
}
