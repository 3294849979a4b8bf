// Stands in for Silverlight's XAML build step (the generated .g.cs of each page): for every .xaml with an
// x:Class it emits the partial class with the root element's base type, an internal field per x:Name
// (outside templates) and InitializeComponent(), which loads the embedded .xaml through
// Application.LoadComponent and then fills the fields with FindName.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;

namespace XamlBuild
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        private static readonly DiagnosticDescriptor BadXml = new DiagnosticDescriptor(
            "XAML001", "XAML is not well-formed", "{0}: {1}", "XamlBuild", DiagnosticSeverity.Error, true);

        private static readonly DiagnosticDescriptor UnknownType = new DiagnosticDescriptor(
            "XAML002", "XAML element type not found", "{0}: element <{1}>: no type '{2}' in {3}", "XamlBuild", DiagnosticSeverity.Error, true);

        private static readonly DiagnosticDescriptor DuplicateName = new DiagnosticDescriptor(
            "XAML003", "Duplicate x:Name", "{0}: x:Name '{1}' is used more than once", "XamlBuild", DiagnosticSeverity.Error, true);

        private static readonly DiagnosticDescriptor NoProjectDir = new DiagnosticDescriptor(
            "XAML004", "Project directory unknown", "{0}: build_property.ProjectDir is not visible to the XAML generator", "XamlBuild", DiagnosticSeverity.Error, true);

        private static readonly DiagnosticDescriptor BadName = new DiagnosticDescriptor(
            "XAML005", "Invalid x:Name", "{0}: x:Name '{1}' is not a valid C# identifier", "XamlBuild", DiagnosticSeverity.Error, true);

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var projectDir = context.AnalyzerConfigOptionsProvider.Select((options, _) =>
            {
                string dir;
                options.GlobalOptions.TryGetValue("build_property.projectdir", out dir);
                return dir;
            });
            var xamlFiles = context.AdditionalTextsProvider
                .Where(file => file.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase));
            // The x:Class of every page: a page may use another whose class is declared only by its XAML.
            var pageClasses = xamlFiles.Select((file, token) => ReadClassName(file.GetText(token))).Collect();
            var files = xamlFiles
                .Combine(projectDir)
                .Combine(context.CompilationProvider)
                .Combine(pageClasses);
            context.RegisterSourceOutput(files, (output, input) =>
            {
                Generate(output, input.Left.Left.Left, input.Left.Left.Right, input.Left.Right, input.Right);
            });
        }

        private static string ReadClassName(SourceText text)
        {
            try
            {
                XAttribute classAttribute = text == null ? null : XDocument.Parse(text.ToString()).Root.Attribute(XName.Get("Class", XamlNamespaces.Xaml));
                return classAttribute == null ? null : classAttribute.Value.Trim();
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static void Generate(SourceProductionContext output, AdditionalText file, string projectDir, Compilation compilation, ImmutableArray<string> pageClasses)
        {
            SourceText text = file.GetText(output.CancellationToken);
            if (text == null)
            {
                return;
            }
            XDocument document;
            try
            {
                document = XDocument.Parse(text.ToString(), LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                output.ReportDiagnostic(Diagnostic.Create(BadXml, At(file, text, e.LineNumber, e.LinePosition), file.Path, e.Message));
                return;
            }
            XElement root = document.Root;
            XAttribute classAttribute = root.Attribute(XName.Get("Class", XamlNamespaces.Xaml));
            if (classAttribute == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(projectDir))
            {
                output.ReportDiagnostic(Diagnostic.Create(NoProjectDir, Location.None, file.Path));
                return;
            }

            var generation = new Generation(output, file, text, compilation, pageClasses);
            XamlType rootType = generation.Resolve(root);
            generation.ReserveRootName(NameOf(root));
            var fields = new List<KeyValuePair<string, XamlType>>();
            foreach (XElement child in root.Elements())
            {
                generation.Collect(child, false, fields);
            }
            // With errors reported, the class is still emitted (without the unresolved fields) so that the
            // build shows the XAML errors rather than a cascade from the code-behind.
            string uri = "/" + compilation.AssemblyName + ";component/" + RelativePath(projectDir, file.Path);
            bool isApplication = rootType != null && rootType.DerivesFrom("System.Windows.Application");
            string source = Emit(classAttribute.Value.Trim(), rootType, isApplication ? new List<KeyValuePair<string, XamlType>>() : fields, uri);
            output.AddSource(HintName(uri), SourceText.From(source, Encoding.UTF8));
        }

        // One generation's state: the file for diagnostics, the compilation for type lookups.
        private sealed class Generation
        {
            private readonly SourceProductionContext output;
            private readonly AdditionalText file;
            private readonly SourceText text;
            private readonly Compilation compilation;
            private readonly ImmutableArray<string> pageClasses;
            private readonly HashSet<string> names = new HashSet<string>(StringComparer.Ordinal);

            internal Generation(SourceProductionContext output, AdditionalText file, SourceText text, Compilation compilation, ImmutableArray<string> pageClasses)
            {
                this.output = output;
                this.file = file;
                this.text = text;
                this.compilation = compilation;
                this.pageClasses = pageClasses;
            }

            // The root's x:Name names the component itself: no field, but no other element may take it.
            internal void ReserveRootName(string name)
            {
                if (name != null)
                {
                    names.Add(name);
                }
            }

            // Walks an element and its descendants: resolves each object element's type and, outside
            // templates, adds a field for each x:Name.
            internal void Collect(XElement element, bool inTemplate, List<KeyValuePair<string, XamlType>> fields)
            {
                if (XamlNamespaces.IsIgnorable(element, element.Name.NamespaceName))
                {
                    return;
                }
                bool childrenInTemplate = inTemplate;
                if (!IsPropertyElement(element) && element.Name.NamespaceName != XamlNamespaces.Xaml)
                {
                    XamlType type = Resolve(element);
                    string name = NameOf(element);
                    if (type != null && name != null && !inTemplate)
                    {
                        AddField(element, name, type, fields);
                    }
                    if (type != null && type.DerivesFrom("System.Windows.FrameworkTemplate"))
                    {
                        childrenInTemplate = true;
                    }
                    else if (type == null && IsTemplateName(element.Name.LocalName))
                    {
                        childrenInTemplate = true;
                    }
                }
                foreach (XElement child in element.Elements())
                {
                    Collect(child, childrenInTemplate, fields);
                }
            }

            private void AddField(XElement element, string name, XamlType type, List<KeyValuePair<string, XamlType>> fields)
            {
                if (!SyntaxFacts.IsValidIdentifier(name))
                {
                    Report(Diagnostic.Create(BadName, At(element), file.Path, name));
                    return;
                }
                if (!names.Add(name))
                {
                    Report(Diagnostic.Create(DuplicateName, At(element), file.Path, name));
                    return;
                }
                fields.Add(new KeyValuePair<string, XamlType>(name, type));
            }

            // The CLR type of an object element, from its XML namespace: a type of the compilation or a page
            // class declared by an x:Class; reports an error when there is none.
            internal XamlType Resolve(XElement element)
            {
                string xmlNamespace = element.Name.NamespaceName;
                string localName = element.Name.LocalName;
                string[] clrNamespaces = XamlNamespaces.GetClrNamespaces(xmlNamespace);
                if (clrNamespaces != null)
                {
                    foreach (string clrNamespace in clrNamespaces)
                    {
                        string fullName = clrNamespace + "." + localName;
                        INamedTypeSymbol symbol = compilation.GetTypeByMetadataName(fullName);
                        if (symbol != null)
                        {
                            return new XamlType(symbol.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat), symbol);
                        }
                        if (pageClasses.Contains(fullName))
                        {
                            return new XamlType("global::" + fullName, null);
                        }
                    }
                }
                string searched = clrNamespaces == null
                    ? "the XML namespace '" + xmlNamespace + "' (it maps to no CLR namespace)"
                    : string.Join(", ", clrNamespaces);
                string prefix = element.GetPrefixOfNamespace(element.Name.Namespace);
                string shown = string.IsNullOrEmpty(prefix) ? localName : prefix + ":" + localName;
                Report(Diagnostic.Create(UnknownType, At(element), file.Path, shown, localName, searched));
                return null;
            }

            private void Report(Diagnostic diagnostic)
            {
                output.ReportDiagnostic(diagnostic);
            }

            private Location At(XElement element)
            {
                var info = (IXmlLineInfo)element;
                return XamlGenerator.At(file, text, info.LineNumber, info.LinePosition);
            }
        }

        // The element's x:Name, or null.
        private static string NameOf(XElement element)
        {
            XAttribute name = element.Attribute(XName.Get("Name", XamlNamespaces.Xaml));
            return name == null ? null : name.Value.Trim();
        }

        private static bool IsPropertyElement(XElement element)
        {
            return element.Name.LocalName.IndexOf('.') >= 0;
        }

        private static bool IsTemplateName(string localName)
        {
            return localName == "DataTemplate" || localName == "ControlTemplate" || localName == "ItemsPanelTemplate";
        }

        // A resolved element type: its C# name, and its symbol unless it is a page class known only from XAML.
        private sealed class XamlType
        {
            internal XamlType(string name, INamedTypeSymbol symbol)
            {
                Name = name;
                Symbol = symbol;
            }

            internal string Name { get; private set; }

            internal INamedTypeSymbol Symbol { get; private set; }

            internal bool DerivesFrom(string fullName)
            {
                for (INamedTypeSymbol current = Symbol; current != null; current = current.BaseType)
                {
                    if (current.ToDisplayString() == fullName)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private static string Emit(string className, XamlType rootType, List<KeyValuePair<string, XamlType>> fields, string uri)
        {
            int dot = className.LastIndexOf('.');
            string classNamespace = dot < 0 ? null : className.Substring(0, dot);
            string simpleName = className.Substring(dot + 1);
            string indent = classNamespace == null ? "" : "    ";

            var code = new StringBuilder();
            code.AppendLine("// <auto-generated>");
            code.AppendLine("// Generated by stubs/XamlBuild from " + uri);
            code.AppendLine("// </auto-generated>");
            code.AppendLine("#pragma warning disable");
            if (classNamespace != null)
            {
                code.AppendLine("namespace " + classNamespace);
                code.AppendLine("{");
            }
            code.AppendLine(indent + "partial class " + simpleName + (rootType == null ? "" : " : " + rootType.Name));
            code.AppendLine(indent + "{");
            foreach (var field in fields)
            {
                code.AppendLine(indent + "    internal " + field.Value.Name + " " + field.Key + ";");
                code.AppendLine();
            }
            code.AppendLine(indent + "    private bool _contentLoaded;");
            code.AppendLine();
            code.AppendLine(indent + "    [global::System.Diagnostics.DebuggerNonUserCode]");
            code.AppendLine(indent + "    public void InitializeComponent()");
            code.AppendLine(indent + "    {");
            code.AppendLine(indent + "        if (_contentLoaded)");
            code.AppendLine(indent + "        {");
            code.AppendLine(indent + "            return;");
            code.AppendLine(indent + "        }");
            code.AppendLine(indent + "        _contentLoaded = true;");
            code.AppendLine(indent + "        global::System.Windows.Application.LoadComponent(this, new global::System.Uri(" + Literal(uri) + ", global::System.UriKind.Relative));");
            foreach (var field in fields)
            {
                code.AppendLine(indent + "        this." + field.Key + " = (" + field.Value.Name + ")this.FindName(" + Literal(field.Key) + ");");
            }
            code.AppendLine(indent + "    }");
            code.AppendLine(indent + "}");
            if (classNamespace != null)
            {
                code.AppendLine("}");
            }
            return code.ToString();
        }

        private static string Literal(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        // The file's path relative to the project directory, with forward slashes: the embedded resource's name.
        private static string RelativePath(string projectDir, string path)
        {
            string dir = Path.GetFullPath(projectDir).Replace('\\', '/').TrimEnd('/') + "/";
            string full = Path.GetFullPath(path).Replace('\\', '/');
            return full.StartsWith(dir, StringComparison.OrdinalIgnoreCase) ? full.Substring(dir.Length) : Path.GetFileName(path);
        }

        private static string HintName(string uri)
        {
            string path = uri.Substring(uri.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            var name = new StringBuilder();
            foreach (char c in path)
            {
                name.Append(char.IsLetterOrDigit(c) || c == '.' || c == '_' ? c : '_');
            }
            return name + ".g.cs";
        }

        private static Location At(AdditionalText file, SourceText text, int line, int column)
        {
            if (line <= 0)
            {
                return Location.Create(file.Path, new TextSpan(0, 0), new LinePositionSpan(LinePosition.Zero, LinePosition.Zero));
            }
            var position = new LinePosition(line - 1, Math.Max(0, column - 1));
            int offset = line - 1 < text.Lines.Count ? text.Lines[line - 1].Start + position.Character : 0;
            offset = Math.Min(offset, text.Length);
            return Location.Create(file.Path, new TextSpan(offset, 0), new LinePositionSpan(position, position));
        }
    }
}
