/*
 * Extension that collects an element's direct visual children that pass an optional predicate and
 * are of type T.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace RenbeRia.Silverlight.Play.Shell.Views
{
    public static class Util
    {
        public static List<T> AllChildren<T>(
            this FrameworkElement ele, 
                Func<DependencyObject, bool> whereFunc = null) where T : class
        {
            // A null element yields null rather than an empty list.
            if (ele == null)
                return null;
           List<T> allList = new  List<T>();
            var count = VisualTreeHelper.GetChildrenCount(ele);
			for (var i = 0; i < count; i++)
			{
                var child = VisualTreeHelper.GetChild(ele, i);
                // The predicate runs before the type test, so it also sees children that are not
                // T.
                if (whereFunc != null && !whereFunc(child))
                    continue;
                if (child is T)
                    allList.Add(child as T);
			}
            return allList;
        }
    }
}
