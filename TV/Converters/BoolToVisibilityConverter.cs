using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RenbeRia.Silverlight.Play.TV.Converters
{
    /// <summary>
    /// Shows an element for true and collapses it for false (the category entries' IsVisible).
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // One-way converter; binding back is not supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
