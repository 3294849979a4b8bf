/*
 * Adds a generic extension method that runs a callback on a reference-type value only when that
 * value is not null.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Interactivity;

namespace RenbeRia.Silverlight.Play.Common.Extensions {
    public static class Extensions{
        public static void IfNotNull<TItem>(this TItem item, Action<TItem> action)
            where TItem : class
        {
            if (item != null) {
                action(item);
            }
        }
    }
}
