/*
 * Gathers the direct visual children of an element that are of type T and pass an optional
 * predicate; only one level of the visual tree is searched, not deeper descendants.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace RenbeRia.Silverlight.Play.TV
{
    public static class Util
    {
        public static List<T> AllChildren<T>(this FrameworkElement ele, Func<DependencyObject, bool> whereFunc = null) where T : class
        {
            // A null element gives null, not an empty list.
            if (ele == null)
                return null;

            var rs = new List<T>();
            int cCount = VisualTreeHelper.GetChildrenCount(ele);
            for (int i = 0; i < cCount;i++ )
            {
                var child = VisualTreeHelper.GetChild(ele, i);
                if (whereFunc != null && whereFunc(child) == false) continue;
                if (child is T)
                    rs.Add(child as T);
            }
            return rs;
        }
    }
}
