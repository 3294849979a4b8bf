/*
 * Produces alternating gray brushes for row backgrounds. Each Convert call flips Alternate, so
 * successive bindings get 184 gray, then 165 gray, and so on; the sequence starts at 184 because
 * Alternate begins false. The state lives on the converter instance, so all bindings that share
 * one instance share one sequence.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Data;

namespace RenbeRia.Silverlight.Play.TV.Converters
{
    public class AlternateBackgroundConverter : IValueConverter
    {
        public bool Alternate { set; get; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            // Conversion occurs on the UI thread
            // so this simple technique can be used
            Alternate = !Alternate;

            return Alternate ?
                new SolidColorBrush(
                        Color.FromArgb(255, 184, 184, 184))
                                      :
                new SolidColorBrush(
                        Color.FromArgb(255, 165, 165, 165));
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
