// Stand-in for the Silverlight 5 runtime: the small value types of element properties (sizes,
// margins, grid lengths, alignments, text wrapping, durations) and property paths. They hold their
// values; nothing lays out or draws with them.
namespace System.Windows
{
    /// <summary>
    /// Negative widths and heights are stored as given, while Silverlight's Size throws
    /// ArgumentException for them.
    /// </summary>
    public struct Size
    {
        public Size(double width, double height)
            : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    /// <summary>
    /// A negative width or height is kept here; Silverlight's Rect throws ArgumentException for it.
    /// </summary>
    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    /// <summary>
    /// Silverlight numbers these Auto 0, Pixel 1, Star 2, so Star is 1 here, not 2, and there is no
    /// Pixel.
    /// </summary>
    public enum GridUnitType
    {
        Auto,
        Star
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
            : this()
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }
    }

    /// <summary>
    /// default(HorizontalAlignment) is Right here but Left in Silverlight;
    /// default(VerticalAlignment) below is Center here but Top in Silverlight.
    /// </summary>
    public enum HorizontalAlignment
    {
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Center,
        Bottom,
        Stretch
    }

    public enum TextWrapping
    {
        Wrap = 1,
        NoWrap = 2
    }

    public enum TextTrimming
    {
        None,
        WordEllipsis
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
            : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    // A binding's path ("Name", "DataContext.Command") or a storyboard's target property ("(UIElement.Visibility)").
    public sealed class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path ?? string.Empty;
        }

        public string Path { get; private set; }

        public override string ToString()
        {
            return Path;
        }
    }

    // Names a visual state a control's template is expected to define (documentation only).
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        public string Name { get; set; }

        public string GroupName { get; set; }
    }
}
