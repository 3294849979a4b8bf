// Stands in for Silverlight's XAML parser entry points: Application.LoadComponent(component, uri) reads the
// .xaml embedded in the program ("/Assembly;component/path" → the embedded resource named 'path' of that
// assembly) and builds its element tree onto the component; XamlParseException names the file, line,
// element and attribute that could not be loaded.
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message)
            : base(message)
        {
        }

        public XamlParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    internal static class XamlLoader
    {
        private const string ComponentMarker = ";component/";

        // Builds the .xaml at the URI onto the component: the root element's attributes and children are
        // applied to the component itself, its x:Names form the component's name scope.
        internal static void LoadComponent(object component, Uri uri)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            XamlTypes.LoadReferences(component.GetType().Assembly);
            XDocument document;
            using (Stream stream = OpenResource(uri))
            {
                if (stream == null)
                {
                    throw new XamlParseException("LoadComponent: no XAML resource at " + uri.OriginalString);
                }
                try
                {
                    document = XDocument.Load(stream, LoadOptions.SetLineInfo);
                }
                catch (XmlException e)
                {
                    throw new XamlParseException(uri.OriginalString + ": " + e.Message, e);
                }
            }
            new XamlObjectBuilder(uri.OriginalString, component, null).LoadRoot(document.Root);
        }

        // "/Assembly;component/path" (or without the leading slash): the embedded resource whose name is
        // 'path' in the loaded assembly with that simple name; a plain "/path" is in the application's own
        // assembly; null when the assembly or resource is missing.
        // Application.GetResourceStream reads resources through this as well.
        internal static Stream OpenResource(Uri uri)
        {
            string text = Uri.UnescapeDataString(uri.OriginalString).TrimStart('/');
            int marker = text.IndexOf(ComponentMarker, StringComparison.OrdinalIgnoreCase);
            Assembly assembly;
            string path = text;
            if (marker < 0)
            {
                assembly = Application.Current == null ? null : Application.Current.GetType().Assembly;
            }
            else
            {
                string assemblyName = text.Substring(0, marker);
                int version = assemblyName.IndexOf(';');
                if (version >= 0)
                {
                    assemblyName = assemblyName.Substring(0, version);
                }
                path = text.Substring(marker + ComponentMarker.Length).TrimStart('/');
                assembly = XamlTypes.FindAssembly(assemblyName);
            }
            if (assembly == null)
            {
                return null;
            }
            string name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => string.Equals(n.Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : assembly.GetManifestResourceStream(name);
        }

        // Application.Current.Resources, or null while there is no application.
        internal static IDictionary ApplicationResources()
        {
            return Application.Current == null ? null : Application.Current.Resources;
        }
    }
}
