// Stand-in for the Silverlight 5 runtime: the dependency property store.
// Values are kept per object in layers (animation, local, style, default); a change of the effective
// value calls the property's callback. Bindings of an object's properties are kept with it.
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; set; }

        public PropertyChangedCallback PropertyChangedCallback { get; set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata ?? new PropertyMetadata(null);
            if (Metadata.DefaultValue == null && propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null)
            {
                Metadata.DefaultValue = Activator.CreateInstance(propertyType);
            }
        }

        public string Name { get; private set; }

        public Type PropertyType { get; private set; }

        public Type OwnerType { get; private set; }

        internal PropertyMetadata Metadata { get; private set; }

        public PropertyMetadata GetMetadata(Type forType)
        {
            return Metadata;
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
        }

        // The static field '<name>Property' of the type or its base types: how a style's setter, a
        // storyboard's target property and a binding's path find a property by its name.
        internal static DependencyProperty FromName(Type type, string name)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                FieldInfo field = current.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field != null && field.FieldType == typeof(DependencyProperty))
                {
                    return (DependencyProperty)field.GetValue(null);
                }
            }
            return null;
        }
    }

    public abstract class DependencyObject
    {
        // Values by precedence: a running animation, then the local value, then a style's setter,
        // then the default (for DataContext: the parent's).
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private Dictionary<DependencyProperty, object> styleValues;
        private Dictionary<DependencyProperty, AnimatedValue> animatedValues;
        private Dictionary<DependencyProperty, BindingExpressionBase> bindings;

        protected DependencyObject()
        {
            Dispatcher = Dispatcher.CurrentOrMain;
        }

        public Dispatcher Dispatcher { get; private set; }

        // For objects that are not elements (states, storyboards, behaviours, definitions): the element
        // they were declared in, which gives them a DataContext and a name scope.
        internal FrameworkElement InheritanceContext { get; set; }

        public bool CheckAccess()
        {
            return Dispatcher == null || Dispatcher.CheckAccess();
        }

        public object GetValue(DependencyProperty dp)
        {
            AnimatedValue animated;
            if (animatedValues != null && animatedValues.TryGetValue(dp, out animated))
            {
                return CoerceValue(dp, animated.Value);
            }
            return CoerceValue(dp, GetBaseValue(dp));
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        // A local value set by code replaces a one-way binding of the property; a two-way binding stays
        // and passes the value on to its source.
        public void SetValue(DependencyProperty dp, object value)
        {
            BindingExpressionBase binding;
            if (bindings != null && bindings.TryGetValue(dp, out binding) && !binding.KeepsOnLocalValue)
            {
                ClearBinding(dp);
            }
            SetLocalValue(dp, value);
        }

        // The binding engine writes the target through this, so the binding stays.
        internal void SetLocalValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            values[dp] = value;
            OnValueChanged(dp, oldValue, GetValue(dp));
        }

        internal object GetBaseValue(DependencyProperty dp)
        {
            object value;
            if (values.TryGetValue(dp, out value))
            {
                return value;
            }
            if (styleValues != null && styleValues.TryGetValue(dp, out value))
            {
                return value;
            }
            return GetDefaultValue(dp);
        }

        internal virtual object GetDefaultValue(DependencyProperty dp)
        {
            return dp.Metadata.DefaultValue;
        }

        // Lets a type restrict a property's effective value (Control.IsEnabled).
        internal virtual object CoerceValue(DependencyProperty dp, object value)
        {
            return value;
        }

        // A style's setter value, below any local value.
        internal void SetStyleValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            if (styleValues == null)
            {
                styleValues = new Dictionary<DependencyProperty, object>();
            }
            styleValues[dp] = value;
            OnValueChanged(dp, oldValue, GetValue(dp));
        }

        internal void ClearStyleValues()
        {
            if (styleValues == null)
            {
                return;
            }
            var cleared = new List<DependencyProperty>(styleValues.Keys);
            foreach (DependencyProperty dp in cleared)
            {
                object oldValue = GetValue(dp);
                styleValues.Remove(dp);
                OnValueChanged(dp, oldValue, GetValue(dp));
            }
        }

        // A storyboard's end value, above the local value until the storyboard stops.
        internal void SetAnimatedValue(DependencyProperty dp, object value, object owner)
        {
            object oldValue = GetValue(dp);
            if (animatedValues == null)
            {
                animatedValues = new Dictionary<DependencyProperty, AnimatedValue>();
            }
            animatedValues[dp] = new AnimatedValue { Value = value, Owner = owner };
            OnValueChanged(dp, oldValue, GetValue(dp));
        }

        // Removes the animated value if the owner still holds it (a later storyboard may have taken over).
        internal void ClearAnimatedValue(DependencyProperty dp, object owner)
        {
            AnimatedValue animated;
            if (animatedValues == null || !animatedValues.TryGetValue(dp, out animated) || animated.Owner != owner)
            {
                return;
            }
            object oldValue = GetValue(dp);
            animatedValues.Remove(dp);
            OnValueChanged(dp, oldValue, GetValue(dp));
        }

        internal void SetBindingExpression(DependencyProperty dp, BindingExpressionBase binding)
        {
            ClearBinding(dp);
            if (bindings == null)
            {
                bindings = new Dictionary<DependencyProperty, BindingExpressionBase>();
            }
            bindings[dp] = binding;
        }

        private void ClearBinding(DependencyProperty dp)
        {
            BindingExpressionBase binding;
            if (bindings != null && bindings.TryGetValue(dp, out binding))
            {
                bindings.Remove(dp);
                binding.Detach();
            }
        }

        internal virtual void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (Equals(oldValue, newValue))
            {
                return;
            }
            var args = new DependencyPropertyChangedEventArgs(dp, oldValue, newValue);
            if (dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, args);
            }
            PropertyValueChanged?.Invoke(this, args);
        }

        // Raised after any property of this object changed: the binding engine listens to it.
        internal event EventHandler<DependencyPropertyChangedEventArgs> PropertyValueChanged;

        private sealed class AnimatedValue
        {
            internal object Value;
            internal object Owner;
        }
    }
}

namespace System.Windows
{
    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);
}
