// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): the region manager and the
// RegionManager.RegionName attached property (XAML: prism:RegionManager.RegionName="Name").
// Setting the name on a ContentControl, ItemsControl or Panel makes it a region, registered at
// once with the application's region manager (the one the bootstrapper made; elements named
// before any exists wait for it). A region registered under a name already taken replaces the
// older one (last wins). Regions["Name"] throws KeyNotFoundException for an unknown name, as in
// Prism; RequestNavigate to an unknown region does nothing but report a failed result.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, Uri source);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        // The region made for an element, kept on the element.
        private static readonly DependencyProperty RegionProperty =
            DependencyProperty.RegisterAttached("Region", typeof(Region), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly object sync = new object();
        private static readonly List<Region> waiting = new List<Region>();
        private static RegionManager current;

        private readonly RegionCollection regions = new RegionCollection();

        public IRegionCollection Regions
        {
            get { return regions; }
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        // The bootstrapper makes its region manager the application's one; regions named so far
        // without a manager join it.
        internal static void SetCurrent(RegionManager regionManager)
        {
            lock (sync)
            {
                current = regionManager;
                foreach (Region region in waiting)
                {
                    regionManager.regions.Add(region);
                }
                waiting.Clear();
            }
        }

        public void RequestNavigate(string regionName, string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute));
        }

        public void RequestNavigate(string regionName, Uri source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            Region region = regions.Find(regionName);
            if (region == null)
            {
                RegionNavigationService.Fail("navigation to '" + source.OriginalString + "' failed: there is no region '" + regionName + "'.");
                return;
            }
            region.Navigation.RequestNavigate(source);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            lock (sync)
            {
                var old = (Region)d.GetValue(RegionProperty);
                if (old != null)
                {
                    waiting.Remove(old);
                    if (current != null)
                    {
                        current.regions.Remove(old);
                    }
                    d.SetValue(RegionProperty, null);
                }
                var name = (string)e.NewValue;
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }
                var region = new Region(name, d);
                d.SetValue(RegionProperty, region);
                if (current != null)
                {
                    current.regions.Add(region);
                }
                else
                {
                    waiting.Add(region);
                }
            }
        }

        private class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, Region> regions = new Dictionary<string, Region>();

            public IRegion this[string regionName]
            {
                get
                {
                    Region region = Find(regionName);
                    if (region == null)
                    {
                        throw new KeyNotFoundException("The region manager does not contain the region '" + regionName + "'.");
                    }
                    return region;
                }
            }

            public Region Find(string regionName)
            {
                lock (regions)
                {
                    Region region;
                    return regionName != null && regions.TryGetValue(regionName, out region) ? region : null;
                }
            }

            public void Add(Region region)
            {
                lock (regions)
                {
                    regions[region.Name] = region;
                }
            }

            // Removes the region only if it is still the one registered under its name.
            public void Remove(Region region)
            {
                lock (regions)
                {
                    Region registered;
                    if (regions.TryGetValue(region.Name, out registered) && ReferenceEquals(registered, region))
                    {
                        regions.Remove(region.Name);
                    }
                }
            }
        }
    }
}
