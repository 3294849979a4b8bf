// Stand-in for the Silverlight 5 runtime: colours and brushes (values only: nothing is painted) and the
// tree walk of VisualTreeHelper (over the element tree: there is no separate visual tree).
using System.Linq;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    /// <summary>
    /// Only three named colours exist in this stub. Silverlight's Colors class has fifteen (Black,
    /// Red, White and others), so any other name is missing here.
    /// </summary>
    public static class Colors
    {
        public static Color Gray
        {
            get { return Color.FromArgb(0xFF, 0x80, 0x80, 0x80); }
        }

        public static Color LightGray
        {
            get { return Color.FromArgb(0xFF, 0xD3, 0xD3, 0xD3); }
        }

        public static Color Transparent
        {
            get { return Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF); }
        }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            var element = reference as FrameworkElement;
            return element == null ? null : element.Parent;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as FrameworkElement;
            return element == null ? 0 : element.LogicalChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            var element = reference as FrameworkElement;
            if (element == null)
            {
                throw new ArgumentOutOfRangeException("childIndex");
            }
            return element.LogicalChildren.ElementAt(childIndex);
        }
    }
}
