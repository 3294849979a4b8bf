/*
 * Binding converter that looks up the DataService through the service locator on every conversion
 * and shows the lock mark (Visible) only when that service neither allows access to the bound item
 * nor counts it as a demo.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CommonServiceLocator;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.TV.Converters
{
    /// <summary>
    /// Shows the lock mark of a channel that the user's packages do not allow; demo channels are
    /// open to everyone.
    /// </summary>
    public class LockedVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            var displayObject = value as DisplayObject;
            // A null or non-DisplayObject value hides the mark instead of throwing.
            if (displayObject == null)
                return Visibility.Collapsed;

            return ServiceLocator.Current.GetInstance<DataService>().IsAccessAllowedOrIsDemo(displayObject) ?
                Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // One-way only: a binding that writes back gets an exception.
            throw new NotSupportedException();
        }

        #endregion
    }
}
