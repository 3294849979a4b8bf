// Stand-in for the Silverlight 5 runtime: data binding. A binding reads its path ("Name",
// "DataContext.Command", "" for the source itself) from its source: Source, else the element named by
// ElementName, else the element found by RelativeSource (Self, the nearest ancestor of AncestorType,
// or the control whose template holds the target), else the target's DataContext (for a non-element
// target: the DataContext of the element it belongs to). Every step of the path is watched
// (INotifyPropertyChanged, or a dependency property's change) and so is the source itself (DataContext
// changes, the target joining a tree), and the target follows; a change that arrives off the UI thread
// is applied on it. The value goes through Converter and is then converted to the target property's
// type (a path that cannot be read, a getter that throws included, or a value that cannot be
// converted, gives the property's default). A TwoWay binding writes the target's changes back to the last step of the path. With
// ValidatesOnNotifyDataErrors, the errors the last step's owner (INotifyDataErrorInfo) reports for that
// property are kept on the target, for the host's screen, and follow its ErrorsChanged.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Data
{
    /// <summary>
    /// OneTime is not defined in this stub; Silverlight's BindingMode has it as value 2, between
    /// these two.
    /// </summary>
    public enum BindingMode
    {
        OneWay = 1,
        TwoWay = 3
    }

    public enum RelativeSourceMode
    {
        TemplatedParent = 1,
        Self = 2,
        FindAncestor = 3
    }

    public class RelativeSource
    {
        public RelativeSourceMode Mode { get; set; }

        public Type AncestorType { get; set; }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
    }

    public class Binding : BindingBase
    {
        public Binding()
        {
            Mode = BindingMode.OneWay;
        }

        public PropertyPath Path { get; set; }

        public BindingMode Mode { get; set; }

        /// <summary>
        /// Source has no setter here, so it is always null and the Source branches in Attach and
        /// ResolveSource never run; Silverlight's Binding.Source can be set.
        /// </summary>
        public object Source { get; }

        /// <summary>
        /// ElementName has no setter in this stub and stays null, so a binding never looks up a
        /// named element; in Silverlight it can be set.
        /// </summary>
        public string ElementName { get; }

        public RelativeSource RelativeSource { get; set; }

        public IValueConverter Converter { get; set; }

        /// <summary>
        /// ConverterParameter has no setter here, so converters always receive null as their
        /// parameter; Silverlight's Binding lets it be set.
        /// </summary>
        public object ConverterParameter { get; }

        public bool ValidatesOnNotifyDataErrors { get; set; }
    }

    public static class BindingOperations
    {
        public static BindingExpressionBase SetBinding(DependencyObject target, DependencyProperty dp, BindingBase binding)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (dp == null)
            {
                throw new ArgumentNullException("dp");
            }
            var expression = new BindingExpression(target, dp, (Binding)binding);
            target.SetBindingExpression(dp, expression);
            expression.Attach();
            return expression;
        }
    }

    public abstract class BindingExpressionBase
    {
        // A local value set on the target keeps the binding (TwoWay) or replaces it.
        internal abstract bool KeepsOnLocalValue { get; }

        internal abstract void Detach();
    }

    public sealed class BindingExpression : BindingExpressionBase
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, PropertyInfo> properties = new Dictionary<KeyValuePair<Type, string>, PropertyInfo>();

        // The validation messages of the target's bindings (a list of strings; null when none).
        internal static readonly DependencyProperty ErrorsProperty =
            DependencyProperty.RegisterAttached("ValidationErrors", typeof(Collections.IList), typeof(BindingExpression), new PropertyMetadata(null));

        private readonly DependencyObject target;
        private readonly DependencyProperty targetProperty;
        private readonly Binding binding;
        private readonly string[] steps;
        private readonly List<Action> sourceWatches = new List<Action>();
        private readonly List<Action> targetWatches = new List<Action>();
        private object leafObject;
        private PropertyInfo leafProperty;
        private DependencyProperty leafDependencyProperty;
        private bool updatingTarget;
        private bool detached;

        internal BindingExpression(DependencyObject target, DependencyProperty targetProperty, Binding binding)
        {
            this.target = target;
            this.targetProperty = targetProperty;
            this.binding = binding;
            string path = binding.Path == null ? string.Empty : binding.Path.Path.Trim();
            // The path is split only on dots. An indexer step such as Items[0], or an attached
            // property in parentheses, matches no property and leaves the target at its default.
            // Silverlight's property paths can read both.
            steps = path.Length == 0 || path == "." ? new string[0] : path.Split('.');
        }

        internal override bool KeepsOnLocalValue
        {
            get { return binding.Mode == BindingMode.TwoWay; }
        }

        internal void Attach()
        {
            var element = target as FrameworkElement;
            if (binding.Source == null)
            {
                if (binding.ElementName != null || binding.RelativeSource != null || targetProperty == FrameworkElement.DataContextProperty)
                {
                    if (element != null)
                    {
                        EventHandler changed = (s, e) => OnSourceChanged();
                        RoutedEventHandler loaded = (s, e) => OnSourceChanged();
                        element.AncestorsChanged += changed;
                        element.Loaded += loaded;
                        targetWatches.Add(() => element.AncestorsChanged -= changed);
                        targetWatches.Add(() => element.Loaded -= loaded);
                    }
                }
                else
                {
                    FrameworkElement context = element ?? target.InheritanceContext;
                    if (context != null)
                    {
                        EventHandler changed = (s, e) => OnSourceChanged();
                        context.DataContextChanged += changed;
                        targetWatches.Add(() => context.DataContextChanged -= changed);
                    }
                }
            }
            if (binding.Mode == BindingMode.TwoWay)
            {
                // Every change of the target property is written back at once. In Silverlight,
                // TextBox.Text is written back only when the box loses focus, unless
                // UpdateSourceTrigger says otherwise.
                target.PropertyValueChanged += OnTargetChanged;
                targetWatches.Add(() => target.PropertyValueChanged -= OnTargetChanged);
            }
            Evaluate();
        }

        internal override void Detach()
        {
            detached = true;
            ClearWatches(sourceWatches);
            ClearWatches(targetWatches);
        }

        private static void ClearWatches(List<Action> watches)
        {
            foreach (Action unwatch in watches)
            {
                unwatch();
            }
            watches.Clear();
        }

        private void OnSourceChanged()
        {
            if (detached)
            {
                return;
            }
            if (target.CheckAccess())
            {
                Evaluate();
            }
            else
            {
                target.Dispatcher.BeginInvoke(new Action(Evaluate));
            }
        }

        // Reads the path from the source again, watching each step, and sets the target.
        private void Evaluate()
        {
            if (detached)
            {
                return;
            }
            ClearWatches(sourceWatches);
            leafObject = null;
            leafProperty = null;
            leafDependencyProperty = null;
            bool resolved;
            object value = ResolveSource(out resolved);
            for (int i = 0; resolved && i < steps.Length; i++)
            {
                if (value == null)
                {
                    resolved = false;
                    break;
                }
                Watch(value, steps[i]);
                object owner = value;
                resolved = TryRead(owner, steps[i], out value);
                if (resolved && i == steps.Length - 1)
                {
                    leafObject = owner;
                    leafProperty = FindProperty(owner.GetType(), steps[i]);
                    leafDependencyProperty = owner is DependencyObject ? DependencyProperty.FromName(owner.GetType(), steps[i]) : null;
                    if (binding.ValidatesOnNotifyDataErrors && owner is INotifyDataErrorInfo)
                    {
                        WatchErrors((INotifyDataErrorInfo)owner, steps[i]);
                    }
                }
            }
            object targetValue = resolved ? ConvertToTarget(value) : targetProperty.GetMetadata(target.GetType()).DefaultValue;
            updatingTarget = true;
            try
            {
                target.SetLocalValue(targetProperty, targetValue);
            }
            finally
            {
                updatingTarget = false;
            }
        }

        private object ResolveSource(out bool resolved)
        {
            resolved = true;
            if (binding.Source != null)
            {
                return binding.Source;
            }
            var element = target as FrameworkElement;
            FrameworkElement context = element ?? target.InheritanceContext;
            if (binding.ElementName != null)
            {
                object named = context == null ? null : context.FindName(binding.ElementName);
                resolved = named != null;
                return named;
            }
            RelativeSource relative = binding.RelativeSource;
            if (relative != null)
            {
                if (relative.AncestorType == null && relative.Mode == RelativeSourceMode.Self)
                {
                    return target;
                }
                if (relative.AncestorType == null && relative.Mode == RelativeSourceMode.TemplatedParent)
                {
                    return FindTemplatedParent(context, out resolved);
                }
                DependencyObject start = element != null ? element.Parent : context;
                for (DependencyObject ancestor = start; ancestor != null; ancestor = (ancestor as FrameworkElement)?.Parent)
                {
                    if (relative.AncestorType != null && relative.AncestorType.IsInstanceOfType(ancestor))
                    {
                        return ancestor;
                    }
                }
                resolved = false;
                return null;
            }
            if (element != null && targetProperty == FrameworkElement.DataContextProperty)
            {
                // A binding of DataContext itself reads the parent's DataContext.
                var parent = element.Parent as FrameworkElement;
                if (parent == null)
                {
                    return null;
                }
                EventHandler changed = (s, e) => OnSourceChanged();
                parent.DataContextChanged += changed;
                sourceWatches.Add(() => parent.DataContextChanged -= changed);
                return parent.DataContext;
            }
            return context == null ? null : context.DataContext;
        }

        // The control whose template holds the element: the control whose template root is the element or
        // one of its ancestors.
        private static object FindTemplatedParent(FrameworkElement element, out bool resolved)
        {
            for (FrameworkElement current = element; current != null; current = current.Parent as FrameworkElement)
            {
                var control = current.Parent as Controls.Control;
                if (control != null && control.TemplateRoot == current)
                {
                    resolved = true;
                    return control;
                }
            }
            resolved = false;
            return null;
        }

        // Watches one step of the path on its owner.
        private void Watch(object owner, string name)
        {
            var notifying = owner as INotifyPropertyChanged;
            if (notifying != null)
            {
                PropertyChangedEventHandler changed = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                    {
                        OnSourceChanged();
                    }
                };
                notifying.PropertyChanged += changed;
                sourceWatches.Add(() => notifying.PropertyChanged -= changed);
            }
            var element = owner as FrameworkElement;
            if (element != null && name == "DataContext")
            {
                EventHandler changed = (s, e) => OnSourceChanged();
                element.DataContextChanged += changed;
                sourceWatches.Add(() => element.DataContextChanged -= changed);
                return;
            }
            var dependencyObject = owner as DependencyObject;
            DependencyProperty dp = dependencyObject == null ? null : DependencyProperty.FromName(owner.GetType(), name);
            if (dp != null)
            {
                EventHandler<DependencyPropertyChangedEventArgs> changed = (s, e) =>
                {
                    if (e.Property == dp)
                    {
                        OnSourceChanged();
                    }
                };
                dependencyObject.PropertyValueChanged += changed;
                sourceWatches.Add(() => dependencyObject.PropertyValueChanged -= changed);
            }
        }

        // Keeps the owner's errors for the property on the target, now and on each ErrorsChanged.
        private void WatchErrors(INotifyDataErrorInfo owner, string name)
        {
            Action show = () =>
            {
                Collections.IEnumerable errors = owner.GetErrors(name);
                var messages = new List<string>();
                if (errors != null)
                {
                    foreach (object error in errors)
                    {
                        messages.Add(Convert.ToString(error, CultureInfo.CurrentCulture));
                    }
                }
                target.SetValue(ErrorsProperty, messages.Count == 0 ? null : messages);
            };
            EventHandler<DataErrorsChangedEventArgs> changed = (s, e) =>
            {
                if (!detached && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name))
                {
                    if (target.CheckAccess())
                    {
                        show();
                    }
                    else
                    {
                        target.Dispatcher.BeginInvoke(show);
                    }
                }
            };
            owner.ErrorsChanged += changed;
            sourceWatches.Add(() => owner.ErrorsChanged -= changed);
            show();
        }

        private static bool TryRead(object owner, string name, out object value)
        {
            PropertyInfo property = FindProperty(owner.GetType(), name);
            if (property != null && property.GetGetMethod() != null)
            {
                try
                {
                    value = property.GetValue(owner);
                }
                catch (TargetInvocationException)
                {
                    // A getter that throws leaves the path unread, as Silverlight's binding does.
                    value = null;
                    return false;
                }
                return true;
            }
            var dependencyObject = owner as DependencyObject;
            DependencyProperty dp = dependencyObject == null ? null : DependencyProperty.FromName(owner.GetType(), name);
            if (dp != null)
            {
                value = dependencyObject.GetValue(dp);
                return true;
            }
            value = null;
            return false;
        }

        // The public instance property of that name nearest to the type (a 'new' property hides its base's).
        private static PropertyInfo FindProperty(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            lock (properties)
            {
                PropertyInfo found;
                if (properties.TryGetValue(key, out found))
                {
                    return found;
                }
                for (Type current = type; current != null && found == null; current = current.BaseType)
                {
                    foreach (PropertyInfo property in current.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (property.Name == name && property.GetIndexParameters().Length == 0)
                        {
                            found = property;
                            break;
                        }
                    }
                }
                properties[key] = found;
                return found;
            }
        }

        private object ConvertToTarget(object value)
        {
            Type type = targetProperty.PropertyType;
            try
            {
                if (binding.Converter != null)
                {
                    value = binding.Converter.Convert(value, type, binding.ConverterParameter, CultureInfo.CurrentCulture);
                }
                return ValueConversion.ToType(value, type);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is NotSupportedException || e is ArgumentException)
            {
                return targetProperty.GetMetadata(target.GetType()).DefaultValue;
            }
        }

        // TwoWay: the target changed (not by this binding): write the value to the last step of the path.
        private void OnTargetChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property != targetProperty || updatingTarget || detached || leafObject == null)
            {
                return;
            }
            Type type = leafProperty != null ? leafProperty.PropertyType : leafDependencyProperty != null ? leafDependencyProperty.PropertyType : null;
            if (type == null || (leafProperty != null && leafProperty.GetSetMethod() == null && leafDependencyProperty == null))
            {
                return;
            }
            object value = target.GetValue(targetProperty);
            try
            {
                if (binding.Converter != null)
                {
                    value = binding.Converter.ConvertBack(value, type, binding.ConverterParameter, CultureInfo.CurrentCulture);
                }
                value = ValueConversion.ToType(value, type);
            }
            catch (Exception error) when (error is InvalidCastException || error is FormatException || error is OverflowException || error is NotSupportedException || error is ArgumentException)
            {
                return;
            }
            if (leafProperty != null && leafProperty.GetSetMethod() != null)
            {
                leafProperty.SetValue(leafObject, value);
            }
            else
            {
                ((DependencyObject)leafObject).SetValue(leafDependencyProperty, value);
            }
        }
    }

    // Values for properties of another type: what a binding, a style's setter or a storyboard's key
    // frame gives is converted to the property's type (numbers and enums from each other or from text,
    // text from anything, and the XAML loader's conversions from text).
    internal static class ValueConversion
    {
        internal static object ToType(object value, Type type)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value) || plain.IsInstanceOfType(value))
            {
                return value;
            }
            if (plain == typeof(string))
            {
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            var text = value as string;
            if (text != null)
            {
                return XamlValues.Convert(text, type);
            }
            if (plain.IsEnum && value is IConvertible)
            {
                return Enum.ToObject(plain, value);
            }
            if ((plain.IsPrimitive || plain == typeof(decimal)) && value is IConvertible)
            {
                return System.Convert.ChangeType(value, plain, CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("Cannot convert " + value.GetType().Name + " to " + type.Name + ".");
        }
    }
}
