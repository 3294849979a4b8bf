// Stands in for the markup-extension syntax of Silverlight's XAML parser: an attribute value
// "{Name positional, Key=Value, Key={Nested …}}" split into its name, positional and named arguments.
// The XAML loader gives them meaning (Binding, StaticResource, RelativeSource, x:Null).
using System.Collections.Generic;
using System.Text;

namespace System.Windows.Markup
{
    /// <summary>
    /// Reads the text between the outer braces in one pass. The name runs up to the first blank or
    /// comma. SplitArguments then cuts the rest at commas that sit outside nested braces and
    /// quotes; a quote counts only at the start of a value. A piece with an '=' before any brace or
    /// quote becomes a named pair, and any other piece is positional. Unquote strips the quotes and
    /// backslashes but hands back a nested "{…}" whole for the caller to evaluate. For example,
    /// "{Binding Name, Mode=TwoWay}" gives Name "Binding", Positional ["Name"] and Named
    /// [Mode=TwoWay].
    /// </summary>
    internal sealed class XamlMarkupExtension
    {
        private XamlMarkupExtension(string name)
        {
            Name = name;
            Positional = new List<string>();
            Named = new List<KeyValuePair<string, string>>();
        }

        // As written, with its prefix ("Binding", "x:Null").
        internal string Name { get; private set; }

        internal List<string> Positional { get; private set; }

        internal List<KeyValuePair<string, string>> Named { get; private set; }

        // "{…}" is an extension; "{}…" escapes a text that starts with a brace.
        internal static bool IsExtension(string text)
        {
            return text.StartsWith("{", StringComparison.Ordinal) && !text.StartsWith("{}", StringComparison.Ordinal);
        }

        internal static string Unescape(string text)
        {
            return text.StartsWith("{}", StringComparison.Ordinal) ? text.Substring(2) : text;
        }

        internal static XamlMarkupExtension Parse(string text)
        {
            string trimmed = text.Trim();
            if (!trimmed.StartsWith("{", StringComparison.Ordinal) || !trimmed.EndsWith("}", StringComparison.Ordinal))
            {
                throw new FormatException("'" + text + "' is not a markup extension");
            }
            string inner = trimmed.Substring(1, trimmed.Length - 2).Trim();
            int nameEnd = 0;
            while (nameEnd < inner.Length && !char.IsWhiteSpace(inner[nameEnd]) && inner[nameEnd] != ',')
            {
                nameEnd++;
            }
            var extension = new XamlMarkupExtension(inner.Substring(0, nameEnd));
            foreach (string argument in SplitArguments(inner.Substring(nameEnd)))
            {
                int equals = FindEquals(argument);
                if (equals < 0)
                {
                    extension.Positional.Add(Unquote(argument));
                }
                else
                {
                    string key = argument.Substring(0, equals).Trim();
                    string value = Unquote(argument.Substring(equals + 1).Trim());
                    extension.Named.Add(new KeyValuePair<string, string>(key, value));
                }
            }
            return extension;
        }

        // Splits at the commas outside nested braces and quotes; drops empty pieces.
        private static List<string> SplitArguments(string text)
        {
            var arguments = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    current.Append(c).Append(text[i + 1]);
                    i++;
                    continue;
                }
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if ((c == '\'' || c == '"') && depth == 0 && StartsValue(current))
                {
                    quote = c;
                }
                else if (c == '{')
                {
                    depth++;
                }
                else if (c == '}')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    AddArgument(arguments, current);
                    continue;
                }
                current.Append(c);
            }
            AddArgument(arguments, current);
            return arguments;
        }

        // A quote opens a quoted value only at the start of an argument or right after "Key=".
        private static bool StartsValue(StringBuilder current)
        {
            string sofar = current.ToString().Trim();
            return sofar.Length == 0 || sofar.EndsWith("=", StringComparison.Ordinal);
        }

        private static void AddArgument(List<string> arguments, StringBuilder current)
        {
            string argument = current.ToString().Trim();
            if (argument.Length > 0)
            {
                arguments.Add(argument);
            }
            current.Clear();
        }

        // The '=' of "Key=Value", outside braces and quotes; -1 for a positional argument.
        private static int FindEquals(string argument)
        {
            for (int i = 0; i < argument.Length; i++)
            {
                char c = argument[i];
                if (c == '{' || c == '\'' || c == '"')
                {
                    return -1;
                }
                if (c == '=')
                {
                    return i;
                }
            }
            return -1;
        }

        // Removes surrounding quotes and backslash escapes.
        private static string Unquote(string value)
        {
            string text = value.Trim();
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
            {
                text = text.Substring(1, text.Length - 2);
            }
            else if (IsExtension(text))
            {
                return text;
            }
            var result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                }
                result.Append(text[i]);
            }
            return result.ToString();
        }
    }
}
