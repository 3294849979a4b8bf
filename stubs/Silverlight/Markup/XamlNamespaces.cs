// Stands in for the XML-namespace mappings of Silverlight's XAML (the XmlnsDefinition attributes of its
// assemblies): which CLR namespaces an XML namespace of a .xaml file names. The run-time loader and the
// XAML build step (stubs/XamlBuild links this file) both resolve element types through this one table.
using System;
using System.Collections.Generic;

namespace System.Windows.Markup
{
    internal static class XamlNamespaces
    {
        internal const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        internal const string PresentationSdk = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk";
        internal const string Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        internal const string MarkupCompatibility = "http://schemas.openxmlformats.org/markup-compatibility/2006";

        private const string ClrNamespacePrefix = "clr-namespace:";

        private static readonly Dictionary<string, string[]> Known = new Dictionary<string, string[]>
        {
            {
                Presentation, new[]
                {
                    "System.Windows.Controls",
                    "System.Windows.Controls.Primitives",
                    "System.Windows",
                    "System.Windows.Shapes",
                    "System.Windows.Documents",
                    "System.Windows.Media",
                    "System.Windows.Media.Animation",
                    "System.Windows.Media.Imaging",
                    "System.Windows.Data"
                }
            },
            {
                PresentationSdk, new[]
                {
                    "System.Windows.Controls",
                    "System.Windows.Controls.Primitives"
                }
            },
            {
                "http://www.codeplex.com/prism", new[]
                {
                    "Microsoft.Practices.Prism.Regions",
                    "Microsoft.Practices.Prism.Commands"
                }
            },
            {
                "http://www.codeplex.com/CompositeWPF", new[]
                {
                    "Microsoft.Practices.Prism.Regions",
                    "Microsoft.Practices.Prism.Commands"
                }
            },
            {
                "http://schemas.microsoft.com/expression/2010/interactivity", new[]
                {
                    "System.Windows.Interactivity"
                }
            },
            {
                "http://schemas.microsoft.com/expression/2010/interactions", new[]
                {
                    "Microsoft.Expression.Interactivity.Core",
                    "Microsoft.Expression.Interactivity.Media"
                }
            }
        };

        // The CLR namespaces searched, in order, for an element of this XML namespace; null when the XML
        // namespace names no types. The assembly part of a clr-namespace is ignored: the original assemblies
        // are one assembly plus the stand-ins here.
        internal static string[] GetClrNamespaces(string xmlNamespace)
        {
            if (xmlNamespace == null)
            {
                return null;
            }
            if (xmlNamespace.StartsWith(ClrNamespacePrefix, StringComparison.Ordinal))
            {
                string rest = xmlNamespace.Substring(ClrNamespacePrefix.Length);
                int semicolon = rest.IndexOf(';');
                return new[] { (semicolon < 0 ? rest : rest.Substring(0, semicolon)).Trim() };
            }
            string[] clrNamespaces;
            return Known.TryGetValue(xmlNamespace, out clrNamespaces) ? clrNamespaces : null;
        }

        // The prefixes listed in mc:Ignorable on this element or an ancestor, as XML namespaces.
        internal static bool IsIgnorable(System.Xml.Linq.XElement element, string xmlNamespace)
        {
            if (xmlNamespace == MarkupCompatibility)
            {
                return true;
            }
            for (var current = element; current != null; current = current.Parent)
            {
                var ignorable = current.Attribute(System.Xml.Linq.XName.Get("Ignorable", MarkupCompatibility));
                if (ignorable == null)
                {
                    continue;
                }
                foreach (string prefix in ignorable.Value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var ignored = current.GetNamespaceOfPrefix(prefix);
                    if (ignored != null && ignored.NamespaceName == xmlNamespace)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
