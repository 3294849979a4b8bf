// Stand-in for the Silverlight 5 runtime: storyboards. There is no animation timing: Begin puts each
// animation's end value (the last key frame's value, or To) on its target at once; Stop takes the
// values off again, so the targets show their own values.
// A target is found by Storyboard.TargetName in the name scope of the element the storyboard belongs
// to (the element whose resources hold it, or the element holding the visual state), and its
// property by Storyboard.TargetProperty ("Opacity", "(UIElement.Visibility)").
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace System.Windows.Media.Animation
{
    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }
    }

    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        // The value the animation leaves on its target; UnsetValue when it sets none.
        internal abstract object EndValue { get; }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    public sealed class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetNameProperty =
            DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), new PropertyMetadata(null));

        public static readonly DependencyProperty TargetPropertyProperty =
            DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), new PropertyMetadata(null));

        private readonly TimelineCollection children = new TimelineCollection();
        private readonly List<KeyValuePair<DependencyObject, DependencyProperty>> applied = new List<KeyValuePair<DependencyObject, DependencyProperty>>();

        public TimelineCollection Children
        {
            get { return children; }
        }

        internal override object EndValue
        {
            get { return DependencyProperty.UnsetValue; }
        }

        public static string GetTargetName(Timeline element)
        {
            return (string)element.GetValue(TargetNameProperty);
        }

        public static void SetTargetName(Timeline element, string name)
        {
            element.SetValue(TargetNameProperty, name);
        }

        public static PropertyPath GetTargetProperty(Timeline element)
        {
            return (PropertyPath)element.GetValue(TargetPropertyProperty);
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.SetValue(TargetPropertyProperty, path);
        }

        public void Begin()
        {
            Apply(InheritanceContext);
        }

        public void Stop()
        {
            foreach (var target in applied)
            {
                target.Key.ClearAnimatedValue(target.Value, this);
            }
            applied.Clear();
        }

        // Puts the end values on the targets named in the scope's name scope.
        internal void Apply(FrameworkElement scope)
        {
            Stop();
            foreach (Timeline child in children)
            {
                object value = child.EndValue;
                if (value == DependencyProperty.UnsetValue)
                {
                    continue;
                }
                string name = GetTargetName(child) ?? GetTargetName(this);
                var target = scope == null || name == null ? null : scope.FindName(name) as DependencyObject;
                if (target == null)
                {
                    throw new InvalidOperationException("Storyboard: cannot find the target '" + name + "'.");
                }
                PropertyPath path = GetTargetProperty(child) ?? GetTargetProperty(this);
                DependencyProperty dp = path == null ? null : FindProperty(target.GetType(), path.Path);
                if (dp == null)
                {
                    throw new InvalidOperationException("Storyboard: cannot find the property '" + path + "' on '" + name + "'.");
                }
                target.SetAnimatedValue(dp, ValueConversion.ToType(value, dp.PropertyType), this);
                applied.Add(new KeyValuePair<DependencyObject, DependencyProperty>(target, dp));
            }
        }

        // "Opacity" or "(UIElement.Visibility)": the property of that name on the target's type.
        private static DependencyProperty FindProperty(Type targetType, string path)
        {
            string name = path.Trim().TrimStart('(').TrimEnd(')');
            if (name.Contains("(") || name.Contains("["))
            {
                throw new NotSupportedException("Storyboard: the property path '" + path + "' is not supported.");
            }
            int dot = name.LastIndexOf('.');
            return DependencyProperty.FromName(targetType, dot < 0 ? name : name.Substring(dot + 1));
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? To { get; set; }

        internal override object EndValue
        {
            get { return To.HasValue ? (object)To.Value : DependencyProperty.UnsetValue; }
        }
    }

    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        private readonly ObjectKeyFrameCollection keyFrames = new ObjectKeyFrameCollection();

        public ObjectKeyFrameCollection KeyFrames
        {
            get { return keyFrames; }
        }

        internal override object EndValue
        {
            get
            {
                ObjectKeyFrame last = null;
                foreach (ObjectKeyFrame frame in keyFrames)
                {
                    if (last == null || frame.KeyTime.TimeSpan >= last.KeyTime.TimeSpan)
                    {
                        last = frame;
                    }
                }
                return last == null ? DependencyProperty.UnsetValue : last.Value;
            }
        }
    }

    public abstract class ObjectKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }

        public object Value { get; set; }
    }

    public sealed class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }

    public sealed class ObjectKeyFrameCollection : Collection<ObjectKeyFrame>
    {
    }
}
