// Part of the plug-in stand-in: the host's text screen. One shown element per line, indented by
// depth: its type, #Name, its text or content in quotes (a player's: its state and the source it
// plays; an image's: the address it comes from, when it has one), [disabled], [checked],
// [selected], {states: …} and its bindings' validation messages as {errors: …}; a region host as
// "region Name: ViewType"; then the message boxes and browser links since the last screen.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Regions;
using Microsoft.SilverlightMediaFramework.Core;

namespace SilverlightHost
{
    internal static class ScreenWriter
    {
        public static string Write(IEnumerable<FrameworkElement> roots, IEnumerable<string> output)
        {
            var screen = new StringBuilder();
            foreach (FrameworkElement root in roots)
            {
                WriteElement(screen, root, 0);
            }
            foreach (string line in output)
            {
                screen.AppendLine(line);
            }
            return screen.ToString();
        }

        // The element and every element below it that is not in a closed popup.
        public static IEnumerable<FrameworkElement> Descendants(FrameworkElement element)
        {
            yield return element;
            if (element is Popup && !((Popup)element).IsOpen)
            {
                yield break;
            }
            foreach (FrameworkElement child in element.LogicalChildren.OfType<FrameworkElement>())
            {
                foreach (FrameworkElement descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        // Visible itself, under visible parents and no closed popup.
        public static bool IsShown(UIElement element)
        {
            for (DependencyObject node = element; node != null; node = (node as FrameworkElement)?.Parent)
            {
                if (node is UIElement && ((UIElement)node).Visibility == Visibility.Collapsed)
                {
                    return false;
                }
                if (node is Popup && !((Popup)node).IsOpen)
                {
                    return false;
                }
            }
            return true;
        }

        public static string TextOf(FrameworkElement element)
        {
            if (element is TextBlock)
            {
                return ((TextBlock)element).Text;
            }
            if (element is TextBox)
            {
                return ((TextBox)element).Text;
            }
            if (element is PasswordBox)
            {
                return new string('*', (((PasswordBox)element).Password ?? "").Length);
            }
            if (element is AutoCompleteBox)
            {
                return ((AutoCompleteBox)element).Text;
            }
            var bitmap = element is Image ? ((Image)element).Source as BitmapImage : null;
            if (bitmap != null && bitmap.UriSource != null)
            {
                return bitmap.UriSource.OriginalString;
            }
            var player = element as SMFPlayer;
            if (player != null)
            {
                if (player.PlayState == MediaPluginState.Stopped)
                {
                    return "Stopped";
                }
                return (player.PlayState == MediaPluginState.Playing ? "Playing " : "Licence refused ") + player.Playlist.First().MediaSource.OriginalString;
            }
            var control = element as ContentControl;
            if (control != null && control.Content != null && !(control.Content is UIElement) && control.ContentTemplate == null)
            {
                return control.Content.ToString();
            }
            return null;
        }

        private static void WriteElement(StringBuilder screen, FrameworkElement element, int depth)
        {
            if (element.Visibility == Visibility.Collapsed || (element is Popup && !((Popup)element).IsOpen))
            {
                return;
            }
            var line = new StringBuilder(new string(' ', depth * 2));
            string regionName = RegionManager.GetRegionName(element);
            if (regionName != null)
            {
                line.Append("region ").Append(regionName).Append(": ").Append(string.Join(", ", RegionViews(element).Select(view => view.GetType().Name)));
            }
            else
            {
                line.Append(element.GetType().Name);
                if (!string.IsNullOrEmpty(element.Name))
                {
                    line.Append(" #").Append(element.Name);
                }
                string text = TextOf(element);
                if (!string.IsNullOrEmpty(text))
                {
                    line.Append(" \"").Append(text.Replace("\r", "").Replace("\n", " / ")).Append('"');
                }
                if (element is Control && !((Control)element).IsEnabled)
                {
                    line.Append(" [disabled]");
                }
                if (element is ToggleButton && ((ToggleButton)element).IsChecked == true)
                {
                    line.Append(" [checked]");
                }
                if (element is ListBoxItem && ((ListBoxItem)element).IsSelected)
                {
                    line.Append(" [selected]");
                }
                List<string> states = CurrentStates(element).ToList();
                if (states.Any())
                {
                    line.Append(" {states: ").Append(string.Join(", ", states)).Append('}');
                }
                var errors = element.GetValue(System.Windows.Data.BindingExpression.ErrorsProperty) as IList;
                if (errors != null)
                {
                    line.Append(" {errors: ").Append(string.Join("; ", errors.Cast<object>())).Append('}');
                }
            }
            screen.AppendLine(line.ToString());
            foreach (FrameworkElement child in element.LogicalChildren.OfType<FrameworkElement>())
            {
                WriteElement(screen, child, depth + 1);
            }
        }

        private static IEnumerable<object> RegionViews(FrameworkElement host)
        {
            if (host is ContentControl)
            {
                object content = ((ContentControl)host).Content;
                return content == null ? Enumerable.Empty<object>() : new[] { content };
            }
            if (host is ItemsControl)
            {
                return ((ItemsControl)host).Items.Cast<object>();
            }
            return ((Panel)host).Children.Cast<object>();
        }

        private static IEnumerable<string> CurrentStates(FrameworkElement element)
        {
            var holders = new List<FrameworkElement> { element };
            if (element is Control && ((Control)element).TemplateRoot != null)
            {
                holders.Add(((Control)element).TemplateRoot);
            }
            return holders
                .Select(holder => holder.GetValue(VisualStateManager.VisualStateGroupsProperty) as IList)
                .Where(groups => groups != null)
                .SelectMany(groups => groups.Cast<VisualStateGroup>())
                .Where(group => group.CurrentState != null)
                .Select(group => group.CurrentState.Name);
        }
    }
}
