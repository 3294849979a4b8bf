/*
 * Combinable filter flags valued 2, 4 and 8; zero means none selected.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.Utils
{
   [Flags]
  public enum FilterNames
    {
        NONE_SELECTED = 0,
        TWOJ_PAKIET_ENABLED = 1 << 1,
        WSZYSTKO_ENABLED = 1 << 2,
        SPECIAL_PACKAGE_XXX_HIDE_ENABLED = 1 << 3
    }
}
