// Stand-in for the browser plug-in that hosts the Silverlight application: it makes the UI thread
// with its dispatcher, sets out-of-browser or in-browser mode, creates the program's App, raises
// Startup and runs the dispatcher. Commands act as the user would; after each one the session waits
// until the program is idle (no queued UI work, no HTTP request in flight) and the screen can be read.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using RenbeRia.Silverlight.Play.Shell;

namespace SilverlightHost
{
    public sealed class HostSession : IDisposable
    {
        private static readonly HttpRequestCounter httpRequests = new HttpRequestCounter();
        private static readonly TimeSpan quiet = TimeSpan.FromMilliseconds(400);
        private static readonly TimeSpan longestWait = TimeSpan.FromSeconds(30);

        private readonly Thread uiThread;
        private int idlePoolThreads = BusyPoolThreads();
        private Dispatcher dispatcher;
        private UIElement focused;

        // Starts the application as the plug-in does; the install state is kept in the given file.
        public HostSession(bool inBrowser, string installStateFile)
        {
            HostBridge.Reset();
            // A new plug-in run starts with no log agents of an earlier run's program.
            Microsoft.SilverlightMediaFramework.Logging.Logger.LogAgents.Clear();
            HostBridge.IsRunningOutOfBrowser = !inBrowser;
            HostBridge.InstallStateFile = installStateFile;
            using (var started = new ManualResetEventSlim())
            {
                uiThread = new Thread(() =>
                {
                    dispatcher = new Dispatcher();
                    dispatcher.BeginInvoke(() => new App().RaiseStartup());
                    started.Set();
                    dispatcher.Run();
                });
                uiThread.IsBackground = true;
                uiThread.Start();
                started.Wait();
            }
            WaitForIdle();
        }

        public bool HasExited
        {
            get { return Application.Current.HasExited; }
        }

        // Runs one command line and returns the screen after it.
        public string Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "show";
            string error = null;
            if (verb == "wait")
            {
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
            }
            else if (verb != "show")
            {
                error = OnUiThread(() => Execute(verb, words.Skip(1).ToArray()));
            }
            WaitForIdle();
            string screen = Screen();
            return error == null ? screen : screen + "host: " + error + Environment.NewLine;
        }

        // The visible element tree of every open root, then the output since the last call.
        public string Screen()
        {
            string screen = null;
            OnUiThread(() =>
            {
                screen = ScreenWriter.Write(HostBridge.OpenRoots, HostBridge.TakeOutput());
                return null;
            });
            return screen;
        }

        public void Dispose()
        {
            dispatcher.InvokeShutdown();
            uiThread.Join();
        }

        private string Execute(string verb, string[] args)
        {
            switch (verb)
            {
                case "click":
                    return Click(args);
                case "type":
                    return Type(args[0], args.Length > 1 ? args[1] : "");
                case "select":
                    return Select(args[0], int.Parse(args[1]));
                case "check":
                    return Check(args[0]);
                case "move":
                    return Move(string.Join(" ", args));
                case "key":
                    return PressKey((Key)Enum.Parse(typeof(Key), args[0]));
                case "close":
                    Application.Current.MainWindow.Close();
                    return null;
                default:
                    return "unknown command '" + verb + "'";
            }
        }

        private string Click(string[] args)
        {
            int index;
            string[] parts = args.Length == 2 ? args[1].Split(' ') : new string[0];
            if (parts.Length == 1 && int.TryParse(parts[0], out index) && Find(args[0]) is ItemsControl)
            {
                return ClickItem((ItemsControl)Find(args[0]), index);
            }
            string target = string.Join(" ", args);
            UIElement element = Find(target);
            if (element == null)
            {
                return "nothing named or showing '" + target + "'";
            }
            focused = element;
            var button = element as ButtonBase;
            if (button != null)
            {
                return button.PerformClick() ? null : "'" + target + "' is disabled";
            }
            element.RaiseMouseLeftButtonDown();
            element.RaiseMouseLeftButtonUp();
            return null;
        }

        // Clicks the item's button, or selects the item when it has none.
        private string ClickItem(ItemsControl list, int index)
        {
            var container = list.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement;
            if (container == null)
            {
                return "'" + list.Name + "' has no item " + index;
            }
            var button = ScreenWriter.Descendants(container).OfType<ButtonBase>().FirstOrDefault(ScreenWriter.IsShown);
            if (button != null)
            {
                focused = button;
                return button.PerformClick() ? null : "item " + index + " is disabled";
            }
            return Select(list.Name, index);
        }

        // Moves the mouse over the element: its MouseMove bubbles up to the root.
        private string Move(string nameOrText)
        {
            UIElement element = Find(nameOrText);
            if (element == null)
            {
                return "nothing named or showing '" + nameOrText + "'";
            }
            element.RaiseMouseMove();
            return null;
        }

        private string Type(string name, string text)
        {
            UIElement element = Find(name);
            focused = element;
            if (element is TextBox)
            {
                ((TextBox)element).Text = text;
            }
            else if (element is PasswordBox)
            {
                ((PasswordBox)element).Password = text;
            }
            else if (element is AutoCompleteBox)
            {
                ((AutoCompleteBox)element).Text = text;
            }
            else
            {
                return "'" + name + "' takes no text";
            }
            return null;
        }

        private string Select(string name, int index)
        {
            var selector = Find(name) as Selector;
            if (selector == null)
            {
                return "'" + name + "' is not a list";
            }
            focused = selector;
            selector.SelectedIndex = index;
            return null;
        }

        private string Check(string name)
        {
            var toggle = Find(name) as ToggleButton;
            if (toggle == null)
            {
                return "'" + name + "' is not a switch";
            }
            focused = toggle;
            return toggle.PerformClick() ? null : "'" + name + "' is disabled";
        }

        // Keys go to the element last acted on, while it is still on the screen, and bubble up to the root.
        private string PressKey(Key key)
        {
            bool onScreen = focused != null && ScreenWriter.IsShown(focused) && HostBridge.OpenRoots.Any(root => ScreenWriter.Descendants(root).Contains(focused));
            UIElement target = onScreen ? focused : HostBridge.OpenRoots.LastOrDefault();
            if (target == null)
            {
                return "nothing is shown";
            }
            target.RaiseKeyDown(key);
            target.RaiseKeyUp(key);
            return null;
        }

        // A shown element by name, else by its text; the newest root first.
        private static UIElement Find(string nameOrText)
        {
            List<FrameworkElement> shown = HostBridge.OpenRoots.AsEnumerable().Reverse()
                .SelectMany(root => ScreenWriter.Descendants(root)).Where(ScreenWriter.IsShown).ToList();
            return shown.FirstOrDefault(element => element.Name == nameOrText)
                ?? shown.FirstOrDefault(element => ScreenWriter.TextOf(element) == nameOrText && element is ButtonBase)
                ?? shown.FirstOrDefault(element => ScreenWriter.TextOf(element) == nameOrText);
        }

        // Runs the action on the UI thread; an exception goes to the application as unhandled.
        private string OnUiThread(Func<string> action)
        {
            string result = null;
            using (var done = new ManualResetEventSlim())
            {
                dispatcher.BeginInvoke(() =>
                {
                    try
                    {
                        result = action();
                    }
                    catch (Exception e)
                    {
                        if (!Application.Current.RaiseUnhandledException(e))
                        {
                            result = e.ToString();
                        }
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            return result;
        }

        // Idle: no HTTP request in flight, no more thread-pool threads at work than the fewest seen
        // (threads that wait for good, like a test runner's, stay counted), no work queued for the
        // pool (it waits there while the pool adds threads), and the dispatcher did nothing for a
        // while.
        private void WaitForIdle()
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < longestWait)
            {
                int busy = BusyPoolThreads();
                idlePoolThreads = Math.Min(idlePoolThreads, busy);
                if (httpRequests.InFlight == 0 && busy <= idlePoolThreads && ThreadPool.PendingWorkItemCount == 0 && dispatcher.IsIdleFor(quiet))
                {
                    return;
                }
                Thread.Sleep(20);
            }
        }

        private static int BusyPoolThreads()
        {
            int maxWorkers, maxIo, availableWorkers, availableIo;
            ThreadPool.GetMaxThreads(out maxWorkers, out maxIo);
            ThreadPool.GetAvailableThreads(out availableWorkers, out availableIo);
            return maxWorkers - availableWorkers;
        }
    }
}
