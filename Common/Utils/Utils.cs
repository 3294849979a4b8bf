using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Models;
using Unity;

namespace RenbeRia.Silverlight.Play.Common.Utils
{
    /// <summary>
    /// Region helpers shared by the controllers, and the placeholder images shown until an
    /// item's own image is downloaded.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Shows the view in the region: the view already added under that name is reused,
        /// otherwise it is created from the container and added under the name.
        /// </summary>
        public static T CreateViewAndActivate<T>(string viewName, string regionName)
        {
            IRegion region = Region(regionName);
            object view = GetOrAddView<T>(region, viewName);
            region.Activate(view);
            return (T)view;
        }

        /// <summary>
        /// Adds the view to the region under its name without showing it.
        /// </summary>
        public static T CreateViewButDontActivate<T>(string viewName, string regionName)
        {
            IRegion region = Region(regionName);
            return (T)GetOrAddView<T>(region, viewName);
        }

        /// <summary>
        /// Hides whatever the region shows.
        /// </summary>
        public static void DeactivateView(string regionName)
        {
            IRegion region = Region(regionName);
            foreach (object view in region.ActiveViews.ToList())
            {
                region.Deactivate(view);
            }
        }

        /// <summary>
        /// Hides the named view if the region shows it; does nothing otherwise.
        /// </summary>
        public static void DeactivateView<T>(string regionName, string viewName)
        {
            IRegion region = Region(regionName);
            object view = region.GetView(viewName);
            if (view is T && region.ActiveViews.Contains(view))
            {
                region.Deactivate(view);
            }
        }

        private static IRegion Region(string regionName)
        {
            return ServiceLocator.Current.GetInstance<IRegionManager>().Regions[regionName];
        }

        private static object GetOrAddView<T>(IRegion region, string viewName)
        {
            object view = region.GetView(viewName);
            if (view == null)
            {
                // Views registered as object under their name are the instances navigation uses too.
                IUnityContainer container = ServiceLocator.Current.GetInstance<IUnityContainer>();
                view = container.IsRegistered<object>(viewName) ? container.Resolve<object>(viewName) : container.Resolve<T>(viewName);
                region.Add(view, viewName);
            }
            return view;
        }

        public static WriteableBitmap GetDefaultImage()
        {
            return new WriteableBitmap(LoadImage("default.png"));
        }

        public static WriteableBitmap GetDefaultImageForContent(ContentType contentType)
        {
            return new WriteableBitmap(LoadImage("content_" + contentType.ToString().ToLowerInvariant() + ".png"));
        }

        public static WriteableBitmap GetSymbolImageForCamera()
        {
            return new WriteableBitmap(LoadImage("camera_symbol.png"));
        }

        public static BitmapImage GetCategoryImageIcon(PACKAGE_CATEGORY category)
        {
            return LoadImage("package_" + category.ToString().ToLowerInvariant() + ".png");
        }

        private static BitmapImage LoadImage(string fileName)
        {
            var image = new BitmapImage();
            image.SetSource(Application.GetResourceStream(new Uri("/Assets/" + fileName, UriKind.Relative)).Stream);
            return image;
        }
    }
}
