// Stands in for the type converters of Silverlight's XAML parser: an attribute's text becomes a value of
// the property's type (numbers and dates in the invariant culture, enums, Uri, TimeSpan, and the
// Silverlight value types the XAML uses: Thickness, GridLength, Color, brushes, Duration, KeyTime,
// PropertyPath, image sources). The Silverlight types are reached through their public constructors
// and static members by name, so this table compiles whatever part of the stand-in exists.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace System.Windows.Markup
{
    internal static class XamlValues
    {
        private static readonly Dictionary<string, Func<string, Type, object>> converters = new Dictionary<string, Func<string, Type, object>>
        {
            { "System.Windows.Thickness", ToThicknessLike },
            { "System.Windows.GridLength", ToGridLength },
            { "System.Windows.Duration", ToDuration },
            { "System.Windows.Media.Animation.KeyTime", ToKeyTime },
            { "System.Windows.PropertyPath", (text, type) => Activator.CreateInstance(type, text) },
            { "System.Windows.Media.Color", ToColor },
            { "System.Windows.Media.Brush", ToBrush },
            { "System.Windows.Media.SolidColorBrush", ToBrush },
            { "System.Windows.Media.ImageSource", ToBitmapImage },
            { "System.Windows.Media.Imaging.BitmapSource", ToBitmapImage },
            { "System.Windows.Media.Imaging.BitmapImage", ToBitmapImage }
        };

        internal static bool CanConvert(Type type)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            return plain == typeof(string) || plain.IsEnum || plain.IsPrimitive || plain == typeof(decimal)
                || plain == typeof(Uri) || plain == typeof(TimeSpan) || plain == typeof(DateTime)
                || (plain.FullName != null && converters.ContainsKey(plain.FullName));
        }

        // The text as a value of the type; throws (naming the type) when no conversion exists.
        internal static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return text.Trim().Length == 0 || text.Trim() == "{x:Null}" ? null : Convert(text, underlying);
            }
            string trimmed = text.Trim();
            Func<string, Type, object> converter;
            if (type.FullName != null && converters.TryGetValue(type.FullName, out converter))
            {
                return converter(trimmed, type);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, trimmed.Replace(" ", ""), true);
            }
            if (type == typeof(double) || type == typeof(float))
            {
                return System.Convert.ChangeType(ToDouble(trimmed), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(trimmed);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return System.Convert.ChangeType(trimmed, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Uri))
            {
                return new Uri(trimmed, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(trimmed, CultureInfo.InvariantCulture);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(trimmed, CultureInfo.InvariantCulture);
            }
            throw new NotSupportedException("no conversion from text to " + type.FullName);
        }

        private static double ToDouble(string text)
        {
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "NaN", StringComparison.OrdinalIgnoreCase))
            {
                return double.NaN;
            }
            if (string.Equals(text, "Infinity", StringComparison.OrdinalIgnoreCase))
            {
                return double.PositiveInfinity;
            }
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static double[] ToDoubles(string text)
        {
            return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ToDouble).ToArray();
        }

        // "2" → all four sides; "4,2" → left/right and top/bottom; "0,12,8,0" → left, top, right, bottom.
        private static object ToThicknessLike(string text, Type type)
        {
            double[] numbers = ToDoubles(text);
            if (numbers.Length == 1)
            {
                return Activator.CreateInstance(type, numbers[0]);
            }
            if (numbers.Length == 2)
            {
                return Activator.CreateInstance(type, numbers[0], numbers[1], numbers[0], numbers[1]);
            }
            if (numbers.Length == 4)
            {
                return Activator.CreateInstance(type, numbers[0], numbers[1], numbers[2], numbers[3]);
            }
            throw new FormatException("'" + text + "' is not a " + type.Name);
        }

        // "Auto", "*" or "2*".
        private static object ToGridLength(string text, Type type)
        {
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
            {
                return KnownValue(type, "Auto", null);
            }
            if (text.EndsWith("*", StringComparison.Ordinal))
            {
                string factor = text.Substring(0, text.Length - 1);
                ConstructorInfo withUnit = type.GetConstructors().First(c => c.GetParameters().Length == 2);
                object star = Enum.Parse(withUnit.GetParameters()[1].ParameterType, "Star");
                return withUnit.Invoke(new[] { factor.Length == 0 ? 1.0 : ToDouble(factor), star });
            }
            // A plain number such as "100" also lands here and throws, unlike Silverlight, whose
            // GridLength converter reads it as a width in pixels.
            throw new FormatException("'" + text + "' is not a " + type.Name);
        }

        private static object ToDuration(string text, Type type)
        {
            if (string.Equals(text, "Automatic", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "Forever", StringComparison.OrdinalIgnoreCase))
            {
                return KnownValue(type, text, null);
            }
            return Activator.CreateInstance(type, TimeSpan.Parse(text, CultureInfo.InvariantCulture));
        }

        private static object ToKeyTime(string text, Type type)
        {
            MethodInfo fromTimeSpan = type.GetMethod("FromTimeSpan", BindingFlags.Public | BindingFlags.Static);
            return fromTimeSpan.Invoke(null, new object[] { TimeSpan.Parse(text, CultureInfo.InvariantCulture) });
        }

        // "#AARRGGBB", "#RRGGBB" or a name from Colors.
        private static object ToColor(string text, Type type)
        {
            if (!text.StartsWith("#", StringComparison.Ordinal))
            {
                // A colour name resolves only if this stub's Colors class has it as a static
                // property or field. Silverlight's XAML parser also accepts named colours that its
                // Colors class lacks, such as "CornflowerBlue", but here they throw
                // FormatException.
                return KnownValue(type, text, "System.Windows.Media.Colors");
            }
            string hex = text.Substring(1);
            if (hex.Length == 6)
            {
                hex = "FF" + hex;
            }
            if (hex.Length != 8)
            {
                throw new FormatException("'" + text + "' is not a colour");
            }
            byte[] argb = Enumerable.Range(0, 4).Select(i => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
            MethodInfo fromArgb = type.GetMethod("FromArgb", BindingFlags.Public | BindingFlags.Static);
            return fromArgb.Invoke(null, new object[] { argb[0], argb[1], argb[2], argb[3] });
        }

        private static object ToBrush(string text, Type type)
        {
            Type brush = type.Assembly.GetType("System.Windows.Media.SolidColorBrush", true);
            Type color = type.Assembly.GetType("System.Windows.Media.Color", true);
            return Activator.CreateInstance(brush, ToColor(text, color));
        }

        private static object ToBitmapImage(string text, Type type)
        {
            Type bitmap = type.Assembly.GetType("System.Windows.Media.Imaging.BitmapImage", true);
            return Activator.CreateInstance(bitmap, new Uri(text, UriKind.RelativeOrAbsolute));
        }

        // A named value: a static property or field of the type itself, or of its companion class (Colors …).
        private static object KnownValue(Type type, string name, string companionClass)
        {
            var holders = new List<Type> { type };
            if (companionClass != null)
            {
                Type companion = type.Assembly.GetType(companionClass, false);
                if (companion != null)
                {
                    holders.Add(companion);
                }
            }
            foreach (Type holder in holders)
            {
                PropertyInfo property = holder.GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (property != null && type.IsAssignableFrom(property.PropertyType))
                {
                    return property.GetValue(null);
                }
                FieldInfo field = holder.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (field != null && type.IsAssignableFrom(field.FieldType))
                {
                    return field.GetValue(null);
                }
            }
            throw new FormatException("'" + name + "' is not a known " + type.Name);
        }
    }
}
