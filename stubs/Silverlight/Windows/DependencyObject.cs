// Stand-in for the Silverlight 5 runtime: the dependency property store.
// Values are kept per object; a change calls the property's callback.
using System.Collections.Generic;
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

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool attached)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata ?? new PropertyMetadata(null);
            IsAttached = attached;
            if (Metadata.DefaultValue == null && propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null)
            {
                Metadata.DefaultValue = Activator.CreateInstance(propertyType);
            }
        }

        public string Name { get; private set; }

        public Type PropertyType { get; private set; }

        public Type OwnerType { get; private set; }

        internal PropertyMetadata Metadata { get; private set; }

        internal bool IsAttached { get; private set; }

        public PropertyMetadata GetMetadata(Type forType)
        {
            return Metadata;
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata, false);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata, true);
        }

        public override string ToString()
        {
            return OwnerType.Name + "." + Name;
        }
    }

    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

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
            object value;
            if (values.TryGetValue(dp, out value))
            {
                return value;
            }
            return GetDefaultValue(dp);
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            values[dp] = value;
            OnValueChanged(dp, oldValue, value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            object oldValue = GetValue(dp);
            values.Remove(dp);
            OnValueChanged(dp, oldValue, GetValue(dp));
        }

        internal virtual object GetDefaultValue(DependencyProperty dp)
        {
            return dp.Metadata.DefaultValue;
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
    }
}

namespace System.Windows
{
    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);
}
