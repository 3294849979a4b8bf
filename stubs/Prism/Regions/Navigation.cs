// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): navigation inside a region.
// RequestNavigate("Name?k=v") strips a leading '/', reuses a view of the region whose type name is
// Name and that (or whose DataContext, if INavigationAware) accepts IsNavigationTarget, else
// resolves object by the name Name from the container (ServiceLocator) and adds it. Then it calls
// OnNavigatedFrom on the active views, activates the target and calls OnNavigatedTo with the query
// in NavigationContext.Parameters, on the view and on its DataContext. Navigation runs at once.
// A failure (no such region, nothing registered under the name, an exception) is written to
// standard error; nothing else happens, as in Prism.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Regions
{
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public interface IRegionNavigationService
    {
    }

    public class NavigationContext
    {
        internal NavigationContext(IRegionNavigationService navigationService, Uri uri)
        {
            NavigationService = navigationService;
            string target = uri.OriginalString;
            int question = target.IndexOf('?');
            Parameters = new UriQuery(question < 0 ? null : target.Substring(question + 1));
        }

        public IRegionNavigationService NavigationService { get; private set; }

        public UriQuery Parameters { get; private set; }
    }

    public class NavigationResult
    {
    }

    internal class RegionNavigationService : IRegionNavigationService
    {
        private readonly Region region;

        public RegionNavigationService(Region region)
        {
            this.region = region;
        }

        public void RequestNavigate(Uri target)
        {
            try
            {
                Navigate(target);
            }
            catch (Exception e)
            {
                Fail("navigation to '" + target.OriginalString + "' in region '" + region.Name + "' failed: " + e);
            }
        }

        internal static void Fail(string message)
        {
            Console.Error.WriteLine("prism: " + message);
        }

        private void Navigate(Uri target)
        {
            var context = new NavigationContext(this, target);
            string name = target.OriginalString;
            int question = name.IndexOf('?');
            if (question >= 0)
            {
                name = name.Substring(0, question);
            }
            name = name.TrimStart('/');

            object view = region.Views.FirstOrDefault(v => (v.GetType().Name == name || v.GetType().FullName == name) && IsNavigationTarget(v, context));
            bool isNew = view == null;
            if (isNew)
            {
                view = ServiceLocator.Current.GetInstance<object>(name);
                if (view == null || view.GetType() == typeof(object))
                {
                    Fail("navigation to '" + target.OriginalString + "' in region '" + region.Name + "' failed: nothing is registered as object under the name '" + name + "'.");
                    return;
                }
            }

            foreach (object activeView in region.ActiveViews.ToList())
            {
                foreach (INavigationAware aware in NavigationAwareParts(activeView))
                {
                    aware.OnNavigatedFrom(context);
                }
            }
            if (isNew)
            {
                region.Add(view);
            }
            region.Activate(view);
            foreach (INavigationAware aware in NavigationAwareParts(view))
            {
                aware.OnNavigatedTo(context);
            }
        }

        // The view decides if it is INavigationAware; otherwise its DataContext; otherwise yes.
        private static bool IsNavigationTarget(object view, NavigationContext context)
        {
            foreach (INavigationAware aware in NavigationAwareParts(view))
            {
                return aware.IsNavigationTarget(context);
            }
            return true;
        }

        // The view and its DataContext, each when it is INavigationAware.
        private static IEnumerable<INavigationAware> NavigationAwareParts(object view)
        {
            var awareView = view as INavigationAware;
            if (awareView != null)
            {
                yield return awareView;
            }
            var element = view as FrameworkElement;
            var awareContext = element == null ? null : element.DataContext as INavigationAware;
            if (awareContext != null && !ReferenceEquals(awareContext, awareView))
            {
                yield return awareContext;
            }
        }
    }
}
