// Stands in for the object writer of Silverlight's XAML parser: builds one document (onto its component)
// or one instance of a template's content. Elements become objects (parameterless constructors),
// attributes set properties (converted from text, or through {Binding}, {StaticResource}, …), hook events
// to methods of the document's component, and child elements go into property elements or the type's
// content property. x:Names form the name scope of the root; non-elements get their enclosing element as
// inheritance context; a template keeps its XML and builds a fresh tree with its own name scope per call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    /// <summary>
    /// Each builder turns one XML tree into objects. The document's loader calls LoadRoot once with
    /// the component; a template's ContentFactory makes a fresh builder and calls
    /// BuildTemplateContent. Build pushes each object on the shared 'objects' stack while its
    /// attributes and children are applied and pops it in a finally block. That stack, innermost
    /// first and followed by outerObjects, is where inheritance contexts, {StaticResource} holders
    /// and a setter's enclosing TargetType are looked up, and a template captures it when its
    /// content is deferred. The scope goes only to the first FrameworkElement built. Guard and Fail
    /// turn any error into a XamlParseException that names the source, line, element and attribute.
    /// </summary>
    internal sealed class XamlObjectBuilder
    {
        private readonly string source;
        private readonly object rootComponent;
        private readonly object[] outerObjects;
        private readonly NameScope scope = new NameScope();
        private readonly List<object> objects = new List<object>();

        // source: the document's URI, for messages. rootComponent: the object whose methods handle events.
        // outerObjects: for template content, the objects its template was declared in (innermost first),
        // searched for {StaticResource}.
        internal XamlObjectBuilder(string source, object rootComponent, object[] outerObjects)
        {
            this.source = source;
            this.rootComponent = rootComponent;
            this.outerObjects = outerObjects ?? new object[0];
        }

        internal void LoadRoot(XElement root)
        {
            Type rootType = ResolveType(root.Name.NamespaceName, root.Name.LocalName, root, null);
            if (!rootType.IsInstanceOfType(rootComponent))
            {
                throw Fail(root, null, "the component is a " + rootComponent.GetType().FullName + ", not a " + rootType.FullName);
            }
            Build(root, rootComponent);
        }

        private DependencyObject BuildTemplateContent(XElement content)
        {
            var result = Build(content, null) as DependencyObject;
            if (result == null)
            {
                throw Fail(content, null, "a template's content must be an element");
            }
            return result;
        }

        // Builds an object element; 'existing' is the component for the document's root element.
        private object Build(XElement element, object existing)
        {
            Type type = existing != null ? existing.GetType() : ResolveType(element.Name.NamespaceName, element.Name.LocalName, element, null);
            if (existing == null && IsTextValue(element, type))
            {
                object value = null;
                Guard(element, null, () => value = ConvertText(NormalizeText(element.Value), type, element));
                return value;
            }
            object instance = existing ?? Create(type, element);
            var dependencyObject = instance as DependencyObject;
            if (dependencyObject != null && !(instance is FrameworkElement))
            {
                dependencyObject.InheritanceContext = NearestElement();
            }
            if (objects.Count == 0 && instance is FrameworkElement)
            {
                ((FrameworkElement)instance).NameScope = scope;
            }
            objects.Add(instance);
            try
            {
                ApplyAttributes(instance, element);
                var template = instance as FrameworkTemplate;
                if (template != null)
                {
                    SetTemplateContent(template, element);
                }
                else
                {
                    ApplyChildren(instance, element);
                }
            }
            finally
            {
                objects.RemoveAt(objects.Count - 1);
            }
            return instance;
        }

        // <Visibility>Visible</Visibility>: a value type written as text.
        private static bool IsTextValue(XElement element, Type type)
        {
            bool onlyKey = element.Attributes().All(a => a.IsNamespaceDeclaration || a.Name == XName.Get("Key", XamlNamespaces.Xaml));
            return onlyKey && !element.HasElements && element.Value.Trim().Length > 0 && XamlValues.CanConvert(type);
        }

        private object Create(Type type, XElement element)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException is XamlParseException)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                throw Fail(element, null, "the constructor of " + type.FullName + " threw " + Describe(e), e.InnerException);
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                throw Fail(element, null, "cannot create a " + type.FullName + ": " + Describe(e), e);
            }
        }

        private void ApplyAttributes(object instance, XElement element)
        {
            // A Setter's Property comes first: its type decides how Value is converted.
            foreach (XAttribute attribute in element.Attributes().OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1))
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    continue;
                }
                string ns = attribute.Name.NamespaceName;
                string local = attribute.Name.LocalName;
                if (ns == XamlNamespaces.Xaml)
                {
                    if (local == "Name")
                    {
                        Guard(element, attribute, () => SetName(instance, attribute.Value.Trim(), element, attribute));
                    }
                    else if (local != "Key" && local != "Class" && local != "ClassModifier" && local != "FieldModifier" && local != "Uid")
                    {
                        throw Fail(element, attribute, "x:" + local + " is not supported");
                    }
                    continue;
                }
                // Attributes in the xml namespace are skipped, including xml:space, and text
                // content is always collapsed by NormalizeText. Silverlight instead keeps white
                // space in content marked xml:space="preserve".
                if (ns == XNamespace.Xml.NamespaceName || (ns.Length > 0 && XamlNamespaces.IsIgnorable(element, ns)))
                {
                    continue;
                }
                if (ns.Length == 0 && local == "Name" && instance is FrameworkElement)
                {
                    Guard(element, attribute, () => SetName(instance, attribute.Value.Trim(), element, attribute));
                    continue;
                }
                Guard(element, attribute, () => SetAttribute(instance, element, attribute));
            }
        }

        private void SetName(object instance, string name, XElement element, XAttribute attribute)
        {
            if (scope.Names.ContainsKey(name))
            {
                throw Fail(element, attribute, "the name '" + name + "' is used twice");
            }
            scope.Names[name] = instance;
            XamlMember nameMember = XamlMember.Find(instance.GetType(), "Name");
            if (nameMember != null && nameMember.CanSet && nameMember.ValueType == typeof(string))
            {
                nameMember.SetValue(instance, name);
            }
        }

        private void SetAttribute(object instance, XElement element, XAttribute attribute)
        {
            Type type = instance.GetType();
            string local = attribute.Name.LocalName;
            int dot = local.IndexOf('.');
            XamlMember member;
            if (dot >= 0)
            {
                XNamespace ns = attribute.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attribute.Name.Namespace;
                Type owner = ResolveType(ns.NamespaceName, local.Substring(0, dot), element, attribute);
                member = FindMember(instance, owner, local.Substring(dot + 1));
            }
            else
            {
                EventInfo handledEvent = XamlTypes.FindEvent(type, local);
                if (handledEvent != null)
                {
                    HookEvent(instance, handledEvent, attribute.Value.Trim(), element, attribute);
                    return;
                }
                member = XamlMember.Find(type, local);
            }
            if (member == null)
            {
                throw Fail(element, attribute, type.FullName + " has no property or event '" + local + "'");
            }
            SetText(instance, member, attribute.Value, element);
        }

        // 'Owner.Name': the owner's own property when the object is an Owner, else the attached property.
        private static XamlMember FindMember(object instance, Type owner, string name)
        {
            XamlMember member = owner.IsInstanceOfType(instance) ? XamlMember.Find(owner, name) : null;
            return member ?? XamlMember.FindAttached(owner, name);
        }

        // Sets a property from attribute text: a markup extension, or text converted to the property type.
        private void SetText(object instance, XamlMember member, string text, XElement element)
        {
            if (XamlMarkupExtension.IsExtension(text.Trim()))
            {
                object value = Evaluate(text.Trim(), element);
                var binding = value as BindingBase;
                if (binding != null)
                {
                    var target = instance as DependencyObject;
                    if (member.Dependency == null || target == null)
                    {
                        throw new NotSupportedException("{Binding} needs a dependency property; '" + member.Name + "' of " + instance.GetType().Name + " is not one");
                    }
                    BindingOperations.SetBinding(target, member.Dependency, binding);
                    return;
                }
                member.SetValue(instance, value);
                return;
            }
            string plain = XamlMarkupExtension.Unescape(text);
            Type valueType = member.ValueType;
            var setter = instance as Setter;
            if (setter != null && member.Name == "Property")
            {
                SetSetterProperty(setter, plain.Trim(), element);
                return;
            }
            if (setter != null && member.Name == "Value" && setter.Property != null)
            {
                valueType = setter.Property.PropertyType;
            }
            member.SetValue(instance, ConvertText(plain, valueType, element));
        }

        private object ConvertText(string text, Type type, XElement element)
        {
            if (type == typeof(Type))
            {
                return ResolveTypeName(text.Trim(), element);
            }
            return XamlValues.Convert(text, type);
        }

        // Click="OnClick": the method of the document's component, as a delegate of the event's type.
        private void HookEvent(object instance, EventInfo handledEvent, string methodName, XElement element, XAttribute attribute)
        {
            Delegate handler = null;
            for (Type type = rootComponent.GetType(); type != null && handler == null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName)
                    {
                        handler = Delegate.CreateDelegate(handledEvent.EventHandlerType, rootComponent, method, false);
                        if (handler != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (handler == null)
            {
                throw Fail(element, attribute, rootComponent.GetType().FullName + " has no method '" + methodName + "' that fits " + handledEvent.EventHandlerType.Name);
            }
            handledEvent.GetAddMethod(true).Invoke(instance, new object[] { handler });
        }

        private void ApplyChildren(object instance, XElement element)
        {
            var text = new StringBuilder();
            foreach (XNode node in element.Nodes())
            {
                var textNode = node as XText;
                if (textNode != null)
                {
                    text.Append(textNode.Value);
                    continue;
                }
                var child = node as XElement;
                if (child == null || XamlNamespaces.IsIgnorable(child, child.Name.NamespaceName))
                {
                    continue;
                }
                ApplyText(instance, text, element);
                if (IsPropertyElement(child))
                {
                    ApplyPropertyElement(instance, child);
                }
                else
                {
                    object value = Build(child, null);
                    Guard(child, null, () => AddContent(instance, value, child));
                }
            }
            ApplyText(instance, text, element);
        }

        // Text content (the pieces between comments joined, white space collapsed) goes into the content property.
        private void ApplyText(object instance, StringBuilder text, XElement element)
        {
            string content = NormalizeText(text.ToString());
            text.Clear();
            if (content.Length > 0)
            {
                Guard(element, null, () => SetContentText(instance, content, element));
            }
        }

        private void SetContentText(object instance, string text, XElement element)
        {
            XamlMember member = ContentMember(instance);
            object current = member.CanGet ? member.GetValue(instance) : null;
            if (current != null && !(current is string) && XamlTypes.IsCollection(current))
            {
                AddToCollection(current, text, element);
                return;
            }
            member.SetValue(instance, ConvertText(text, member.ValueType, element));
        }

        // A child element of an object: into a dictionary or list written as an element, else into the
        // type's content property.
        private void AddContent(object instance, object value, XElement valueElement)
        {
            if (instance is IDictionary || instance is IList)
            {
                AddToCollection(instance, value, valueElement);
                return;
            }
            AddOrSet(instance, ContentMember(instance), value, valueElement);
        }

        private static XamlMember ContentMember(object instance)
        {
            Type type = instance.GetType();
            string name = XamlTypes.ContentPropertyName(type);
            if (name == null)
            {
                throw new NotSupportedException(type.FullName + " has no content property, so it takes no child elements or text");
            }
            XamlMember member = XamlMember.Find(type, name);
            if (member == null)
            {
                throw new NotSupportedException(type.FullName + " lacks its content property '" + name + "'");
            }
            return member;
        }

        // Adds to the collection the property holds, or sets the property when the value is of its type.
        private void AddOrSet(object instance, XamlMember member, object value, XElement valueElement)
        {
            bool assignable = member.CanSet && (value == null || member.ValueType.IsInstanceOfType(value));
            object current = !assignable && member.CanGet ? member.GetValue(instance) : null;
            if (current != null && XamlTypes.IsCollection(current))
            {
                AddToCollection(current, value, valueElement);
                return;
            }
            if (!assignable)
            {
                throw new NotSupportedException("a " + (value == null ? "null" : value.GetType().Name) + " cannot go into " + instance.GetType().Name + "." + member.Name);
            }
            member.SetValue(instance, value);
        }

        private void AddToCollection(object collection, object value, XElement valueElement)
        {
            var dictionary = collection as IDictionary;
            if (dictionary != null)
            {
                object key = KeyOf(value, valueElement);
                if (dictionary.Contains(key))
                {
                    throw new InvalidOperationException("the resource key '" + key + "' is used twice");
                }
                dictionary.Add(key, value);
                return;
            }
            var list = collection as IList;
            if (list != null)
            {
                list.Add(value);
                return;
            }
            XamlTypes.FindAddMethod(collection).Invoke(collection, new[] { value });
        }

        // x:Key; for a style or template without one, its TargetType; else its x:Name.
        private static object KeyOf(object value, XElement valueElement)
        {
            XAttribute key = valueElement.Attribute(XName.Get("Key", XamlNamespaces.Xaml));
            if (key != null)
            {
                return key.Value.Trim();
            }
            XamlMember targetType = value == null ? null : XamlMember.Find(value.GetType(), "TargetType");
            if (targetType != null && targetType.GetValue(value) is Type)
            {
                return targetType.GetValue(value);
            }
            XAttribute name = valueElement.Attribute(XName.Get("Name", XamlNamespaces.Xaml));
            if (name != null)
            {
                return name.Value.Trim();
            }
            throw new NotSupportedException("a resource needs an x:Key");
        }

        // <Grid.RowDefinitions>, <ListBox.ItemTemplate>, <VisualStateManager.VisualStateGroups>, <ToolTipService.ToolTip> …
        private void ApplyPropertyElement(object instance, XElement propertyElement)
        {
            string local = propertyElement.Name.LocalName;
            int dot = local.IndexOf('.');
            string name = local.Substring(dot + 1);
            Type owner = ResolveType(propertyElement.Name.NamespaceName, local.Substring(0, dot), propertyElement, null);
            XamlMember member = FindMember(instance, owner, name);
            if (member == null)
            {
                throw Fail(propertyElement, null, owner.FullName + " has no property '" + name + "'");
            }
            List<XElement> children = propertyElement.Elements().Where(e => !XamlNamespaces.IsIgnorable(e, e.Name.NamespaceName)).ToList();
            if (children.Count == 0)
            {
                string text = NormalizeText(propertyElement.Value);
                if (text.Length > 0)
                {
                    Guard(propertyElement, null, () => member.SetValue(instance, ConvertText(text, member.ValueType, propertyElement)));
                }
                return;
            }
            foreach (XElement child in children)
            {
                if (IsPropertyElement(child))
                {
                    throw Fail(child, null, "a property element cannot hold another property element");
                }
                object value = Build(child, null);
                Guard(child, null, () => AddOrSet(instance, member, value, child));
            }
        }

        // The template's one content element is kept as XML: each LoadContent builds it afresh.
        private void SetTemplateContent(FrameworkTemplate template, XElement element)
        {
            XElement content = null;
            foreach (XElement child in element.Elements())
            {
                if (XamlNamespaces.IsIgnorable(child, child.Name.NamespaceName))
                {
                    continue;
                }
                if (IsPropertyElement(child))
                {
                    ApplyPropertyElement(template, child);
                    continue;
                }
                if (content != null)
                {
                    throw Fail(child, null, "a template holds one root element");
                }
                content = child;
            }
            if (content == null)
            {
                return;
            }
            object[] declaredIn = ObjectsInnermostFirst().ToArray();
            string templateSource = source;
            object component = rootComponent;
            template.ContentFactory = () => new XamlObjectBuilder(templateSource, component, declaredIn).BuildTemplateContent(content);
        }

        private IEnumerable<object> ObjectsInnermostFirst()
        {
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                yield return objects[i];
            }
            foreach (object outer in outerObjects)
            {
                yield return outer;
            }
        }

        private FrameworkElement NearestElement()
        {
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                var element = objects[i] as FrameworkElement;
                if (element != null)
                {
                    return element;
                }
            }
            return null;
        }

        private object Evaluate(string text, XElement element)
        {
            XamlMarkupExtension extension = XamlMarkupExtension.Parse(text);
            string name = extension.Name;
            int colon = name.IndexOf(':');
            XNamespace ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(name.Substring(0, colon));
            string local = name.Substring(colon + 1);
            if (ns != null && ns.NamespaceName == XamlNamespaces.Xaml)
            {
                if (local == "Null")
                {
                    return null;
                }
                throw new NotSupportedException("the markup extension {" + name + "} is not supported");
            }
            // Only StaticResource, Binding, RelativeSource and x:Null are evaluated here. Any
            // other extension, {TemplateBinding} among them, throws NotSupportedException, whereas
            // Silverlight evaluates {TemplateBinding} inside control templates.
            switch (local)
            {
                case "StaticResource":
                    return FindResource(Argument(extension, "ResourceKey"));
                case "Binding":
                    return CreateBinding(extension, element);
                case "RelativeSource":
                    return CreateRelativeSource(extension, element);
                default:
                    throw new NotSupportedException("the markup extension {" + name + "} is not supported");
            }
        }

        private static string Argument(XamlMarkupExtension extension, string key)
        {
            if (extension.Positional.Count > 0)
            {
                return extension.Positional[0];
            }
            foreach (var named in extension.Named)
            {
                if (named.Key == key)
                {
                    return named.Value;
                }
            }
            throw new FormatException("{" + extension.Name + "} needs a " + key);
        }

        // {Binding Path, Mode=TwoWay, ElementName=…, RelativeSource={RelativeSource …}, Converter={StaticResource …}, …}
        private object CreateBinding(XamlMarkupExtension extension, XElement element)
        {
            if (extension.Positional.Count > 1)
            {
                throw new FormatException("{Binding} takes one path");
            }
            var binding = new Binding();
            if (extension.Positional.Count == 1)
            {
                SetExtensionProperty(binding, "Path", extension.Positional[0], element);
            }
            foreach (var named in extension.Named)
            {
                SetExtensionProperty(binding, named.Key, named.Value, element);
            }
            return binding;
        }

        // {RelativeSource Self}, {RelativeSource FindAncestor, AncestorType=UserControl}, {RelativeSource AncestorType=…}
        private object CreateRelativeSource(XamlMarkupExtension extension, XElement element)
        {
            var relativeSource = new RelativeSource();
            if (extension.Positional.Count > 0)
            {
                SetExtensionProperty(relativeSource, "Mode", extension.Positional[0], element);
            }
            else if (extension.Named.Any(n => n.Key == "AncestorType"))
            {
                SetExtensionProperty(relativeSource, "Mode", "FindAncestor", element);
            }
            foreach (var named in extension.Named)
            {
                SetExtensionProperty(relativeSource, named.Key, named.Value, element);
            }
            return relativeSource;
        }

        private void SetExtensionProperty(object target, string name, string text, XElement element)
        {
            XamlMember member = XamlMember.Find(target.GetType(), name);
            if (member == null)
            {
                throw new NotSupportedException(target.GetType().FullName + " has no property '" + name + "'");
            }
            object value = XamlMarkupExtension.IsExtension(text)
                ? Evaluate(text, element)
                : ConvertText(XamlMarkupExtension.Unescape(text), member.ValueType, element);
            member.SetValue(target, value);
        }

        // {StaticResource key}: the resources of the objects being built, innermost first, then the application's.
        private object FindResource(string key)
        {
            foreach (object holder in ObjectsInnermostFirst())
            {
                IDictionary resources = ResourcesOf(holder);
                if (resources != null && resources.Contains(key))
                {
                    return resources[key];
                }
            }
            IDictionary application = XamlLoader.ApplicationResources();
            if (application != null && application.Contains(key))
            {
                return application[key];
            }
            throw new KeyNotFoundException("no resource '" + key + "'");
        }

        private static IDictionary ResourcesOf(object holder)
        {
            var dictionary = holder as IDictionary;
            if (dictionary != null)
            {
                return dictionary;
            }
            PropertyInfo resources = XamlTypes.FindProperty(holder.GetType(), "Resources");
            return resources != null && typeof(IDictionary).IsAssignableFrom(resources.PropertyType)
                ? (IDictionary)resources.GetValue(holder)
                : null;
        }

        // "local:Foo" or "Button", as in TargetType and AncestorType.
        private Type ResolveTypeName(string text, XElement element)
        {
            int colon = text.IndexOf(':');
            XNamespace ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(text.Substring(0, colon));
            if (ns == null)
            {
                throw new FormatException("no XML namespace for the prefix in '" + text + "'");
            }
            return ResolveType(ns.NamespaceName, text.Substring(colon + 1), element, null);
        }

        // A Setter's Property: "Background" on the enclosing style's TargetType, or "Owner.Property". With no
        // TargetType to look in, the setter keeps the name (PropertyName) for the element that takes the style.
        private void SetSetterProperty(Setter setter, string text, XElement element)
        {
            int dot = text.IndexOf('.');
            string name = text.Substring(dot + 1);
            Type owner = dot >= 0 ? ResolveTypeName(text.Substring(0, dot), element) : EnclosingTargetType();
            if (owner == null)
            {
                setter.PropertyName = text;
                return;
            }
            DependencyProperty dp = XamlTypes.FindDependencyProperty(owner, name);
            if (dp == null)
            {
                throw new NotSupportedException(owner.FullName + " has no dependency property '" + name + "'");
            }
            setter.Property = dp;
        }

        private Type EnclosingTargetType()
        {
            foreach (object holder in ObjectsInnermostFirst())
            {
                XamlMember targetType = XamlMember.Find(holder.GetType(), "TargetType");
                var type = targetType == null ? null : targetType.GetValue(holder) as Type;
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        private Type ResolveType(string xmlNamespace, string localName, XElement element, XAttribute attribute)
        {
            Type type = XamlTypes.Resolve(xmlNamespace, localName);
            if (type == null)
            {
                string[] clrNamespaces = XamlNamespaces.GetClrNamespaces(xmlNamespace);
                string searched = clrNamespaces == null ? "the XML namespace '" + xmlNamespace + "'" : string.Join(", ", clrNamespaces);
                throw Fail(element, attribute, "no type '" + localName + "' in " + searched);
            }
            return type;
        }

        private static bool IsPropertyElement(XElement element)
        {
            return element.Name.LocalName.IndexOf('.') >= 0;
        }

        private static string NormalizeText(string text)
        {
            return Regex.Replace(text, @"\s+", " ").Trim();
        }

        // Runs a step; an exception that does not name its place in the XAML gets the element and attribute.
        private void Guard(XElement element, XAttribute attribute, Action step)
        {
            try
            {
                step();
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (TargetInvocationException e) when (e.InnerException is XamlParseException)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                throw Fail(element, attribute, Describe(e), inner);
            }
        }

        private static string Describe(Exception e)
        {
            Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            return inner.GetType().Name + ": " + inner.Message;
        }

        private XamlParseException Fail(XElement element, XAttribute attribute, string message, Exception inner = null)
        {
            var line = (IXmlLineInfo)element;
            string prefix = element.GetPrefixOfNamespace(element.Name.Namespace);
            string where = source + " line " + line.LineNumber + ": <" + (string.IsNullOrEmpty(prefix) ? "" : prefix + ":") + element.Name.LocalName + ">";
            if (attribute != null)
            {
                string attributePrefix = attribute.Name.Namespace == XNamespace.None ? null : element.GetPrefixOfNamespace(attribute.Name.Namespace);
                where += " attribute " + (string.IsNullOrEmpty(attributePrefix) ? "" : attributePrefix + ":") + attribute.Name.LocalName;
            }
            return new XamlParseException(where + ": " + message, inner);
        }
    }
}
