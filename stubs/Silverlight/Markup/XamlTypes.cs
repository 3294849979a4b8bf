// Stands in for the type and member lookup of Silverlight's XAML parser: element names become CLR types
// (through the XamlNamespaces table, searching the loaded assemblies), attribute names become dependency
// properties, CLR properties, attached properties (static SetX/GetX of the owner type) or events, and each
// container type names the property its child elements go into (Silverlight's ContentPropertyAttribute).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System.Windows.Markup
{
    /// <summary>
    /// The lookups here feed one another: Resolve caches each type it finds under one lock and
    /// searches only assemblies already loaded, so LoadReferences must run first for referenced
    /// types to be found, and XamlMember is built from the field, property and static-method
    /// searches, each of which walks from the type up through its base types.
    /// </summary>
    internal static class XamlTypes
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<string, Type> resolved = new Dictionary<string, Type>();
        private static readonly HashSet<Assembly> referencesLoaded = new HashSet<Assembly>();

        // The property that child elements of a type go into, by the type or its nearest listed base type.
        private static readonly Dictionary<string, string> contentProperties = new Dictionary<string, string>
        {
            { "System.Windows.Controls.Panel", "Children" },
            { "System.Windows.Controls.ContentControl", "Content" },
            { "System.Windows.Controls.UserControl", "Content" },
            { "System.Windows.Controls.Border", "Child" },
            { "System.Windows.Controls.Viewbox", "Child" },
            { "System.Windows.Controls.Primitives.Popup", "Child" },
            { "System.Windows.Controls.ItemsControl", "Items" },
            { "System.Windows.Controls.TextBlock", "Text" },
            { "System.Windows.Controls.TextBox", "Text" },
            { "System.Windows.Media.Animation.Storyboard", "Children" },
            { "System.Windows.Media.Animation.ObjectAnimationUsingKeyFrames", "KeyFrames" },
            { "System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames", "KeyFrames" },
            { "System.Windows.VisualStateGroup", "States" },
            { "System.Windows.VisualState", "Storyboard" },
            { "System.Windows.Style", "Setters" },
            { "System.Windows.Interactivity.TriggerBase", "Actions" }
        };

        // The type named by an element in an XML namespace, or null.
        internal static Type Resolve(string xmlNamespace, string localName)
        {
            string[] clrNamespaces = XamlNamespaces.GetClrNamespaces(xmlNamespace);
            if (clrNamespaces == null)
            {
                return null;
            }
            string key = xmlNamespace + "|" + localName;
            lock (gate)
            {
                Type type;
                if (resolved.TryGetValue(key, out type))
                {
                    return type;
                }
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (string clrNamespace in clrNamespaces)
                {
                    foreach (Assembly assembly in assemblies)
                    {
                        type = assembly.GetType(clrNamespace + "." + localName, false);
                        if (type != null)
                        {
                            resolved[key] = type;
                            return type;
                        }
                    }
                }
                return null;
            }
        }

        // Loads what an assembly references (Prism, the media framework …), so its types can be found by name.
        internal static void LoadReferences(Assembly assembly)
        {
            lock (gate)
            {
                if (!referencesLoaded.Add(assembly))
                {
                    return;
                }
            }
            foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(reference);
                }
                catch (Exception)
                {
                    // A reference that is not deployed cannot hold XAML types either.
                }
            }
        }

        // The loaded assembly with this simple name, or null.
        internal static Assembly FindAssembly(string simpleName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Equals(assembly.GetName().Name, simpleName, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly;
                }
            }
            try
            {
                return Assembly.Load(new AssemblyName(simpleName));
            }
            catch (Exception)
            {
                return null;
            }
        }

        // The name of the property that child elements go into, or null.
        internal static string ContentPropertyName(Type type)
        {
            // For TextBlock this stub sends child elements to Text, unlike Silverlight, whose
            // TextBlock takes them into Inlines.
            for (Type current = type; current != null; current = current.BaseType)
            {
                string name;
                if (current.FullName != null && contentProperties.TryGetValue(current.FullName, out name))
                {
                    return name;
                }
                foreach (object attribute in current.GetCustomAttributes(false))
                {
                    if (attribute.GetType().Name == "ContentPropertyAttribute")
                    {
                        PropertyInfo nameProperty = attribute.GetType().GetProperty("Name");
                        if (nameProperty != null)
                        {
                            return (string)nameProperty.GetValue(attribute);
                        }
                    }
                }
            }
            return null;
        }

        internal static EventInfo FindEvent(Type type, string name)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                EventInfo found = current.GetEvent(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // The static field '<name>Property' of a type or its bases, or null.
        internal static DependencyProperty FindDependencyProperty(Type type, string name)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                FieldInfo field = current.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field != null && field.FieldType == typeof(DependencyProperty))
                {
                    return (DependencyProperty)field.GetValue(null);
                }
            }
            return null;
        }

        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                PropertyInfo found = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (found != null && found.GetIndexParameters().Length == 0)
                {
                    return found;
                }
            }
            return null;
        }

        internal static MethodInfo FindStaticMethod(Type type, string name, int parameterCount)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                MethodInfo found = current
                    .GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static bool IsCollection(object value)
        {
            return value is IList || value is IDictionary || FindAddMethod(value) != null;
        }

        // A public Add(item) method of a collection that implements neither IList nor IDictionary.
        internal static MethodInfo FindAddMethod(object collection)
        {
            if (collection == null || collection is string)
            {
                return null;
            }
            bool isEnumerable = collection is IEnumerable;
            return isEnumerable
                ? collection.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1)
                : null;
        }
    }

    // A property as XAML sees it: a dependency property, a CLR property, or an attached property of an owner type.
    internal sealed class XamlMember
    {
        private XamlMember(string name, Type valueType)
        {
            Name = name;
            ValueType = valueType;
        }

        internal string Name { get; private set; }

        internal Type ValueType { get; private set; }

        internal DependencyProperty Dependency { get; private set; }

        internal PropertyInfo Property { get; private set; }

        internal MethodInfo AttachedGetter { get; private set; }

        internal MethodInfo AttachedSetter { get; private set; }

        // A property of the object's own type (or its bases); null when it has none of that name.
        internal static XamlMember Find(Type type, string name)
        {
            DependencyProperty dp = XamlTypes.FindDependencyProperty(type, name);
            PropertyInfo property = XamlTypes.FindProperty(type, name);
            if (dp == null && property == null)
            {
                return null;
            }
            var member = new XamlMember(name, property != null ? property.PropertyType : dp.PropertyType);
            member.Dependency = dp;
            member.Property = property;
            return member;
        }

        // An attached property 'Owner.Name': static SetName(obj, value)/GetName(obj) and/or NameProperty.
        internal static XamlMember FindAttached(Type owner, string name)
        {
            MethodInfo setter = XamlTypes.FindStaticMethod(owner, "Set" + name, 2);
            MethodInfo getter = XamlTypes.FindStaticMethod(owner, "Get" + name, 1);
            DependencyProperty dp = XamlTypes.FindDependencyProperty(owner, name);
            Type valueType = setter != null ? setter.GetParameters()[1].ParameterType
                : getter != null ? getter.ReturnType
                : dp != null ? dp.PropertyType
                : null;
            if (valueType == null)
            {
                return null;
            }
            var member = new XamlMember(name, valueType);
            member.Dependency = dp;
            member.AttachedGetter = getter;
            member.AttachedSetter = setter;
            return member;
        }

        internal bool CanGet
        {
            get { return AttachedGetter != null || (Property != null && Property.GetGetMethod(true) != null) || Dependency != null; }
        }

        internal object GetValue(object instance)
        {
            if (AttachedGetter != null)
            {
                return AttachedGetter.Invoke(null, new[] { instance });
            }
            if (Property != null && Property.GetGetMethod(true) != null)
            {
                return Property.GetValue(instance);
            }
            var target = instance as DependencyObject;
            return target != null && Dependency != null ? target.GetValue(Dependency) : null;
        }

        internal bool CanSet
        {
            get { return AttachedSetter != null || Dependency != null || (Property != null && Property.GetSetMethod(true) != null); }
        }

        internal void SetValue(object instance, object value)
        {
            if (AttachedSetter != null)
            {
                AttachedSetter.Invoke(null, new[] { instance, value });
                return;
            }
            var target = instance as DependencyObject;
            if (Dependency != null && target != null)
            {
                target.SetValue(Dependency, value);
                return;
            }
            if (Property != null && Property.GetSetMethod(true) != null)
            {
                Property.SetValue(instance, value);
                return;
            }
            throw new InvalidOperationException("the property '" + Name + "' is read-only");
        }
    }
}
