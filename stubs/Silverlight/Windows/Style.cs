// Stand-in for the Silverlight 5 runtime: styles. A style is a list of setters for a target type;
// an element that takes the style gets each setter's value (below its own local values). The XAML
// loader gives a setter its Property, or only the property's name (PropertyName), which is then
// looked up on the type of the element that takes the style. A style in resources without a key is
// the implicit style of its TargetType (the loader keys it by the Type).
using System.Collections.ObjectModel;

namespace System.Windows
{
    public abstract class SetterBase : DependencyObject
    {
    }

    public sealed class Setter : SetterBase
    {
        public DependencyProperty Property { get; set; }

        public object Value { get; set; }

        // The property's name as XAML wrote it, when the loader could not resolve it to Property.
        internal string PropertyName { get; set; }

        internal DependencyProperty ResolveProperty(Type targetType)
        {
            if (Property != null)
            {
                return Property;
            }
            if (string.IsNullOrEmpty(PropertyName))
            {
                return null;
            }
            string name = PropertyName;
            int dot = name.LastIndexOf('.');
            if (dot >= 0)
            {
                name = name.Substring(dot + 1);
            }
            return DependencyProperty.FromName(targetType, name);
        }
    }

    public sealed class SetterBaseCollection : Collection<SetterBase>
    {
    }

    public sealed class Style : DependencyObject
    {
        private readonly SetterBaseCollection setters = new SetterBaseCollection();

        public Type TargetType { get; set; }

        public SetterBaseCollection Setters
        {
            get { return setters; }
        }
    }
}
