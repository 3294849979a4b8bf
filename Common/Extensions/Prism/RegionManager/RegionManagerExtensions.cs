/*
 * Lets a navigation request carry a payload: each RequestNavigate overload stores it in one static
 * field before navigating, and GetData later returns whatever was stored last.
 */
using System;
using Microsoft.Practices.Prism.Regions;

namespace RenbeRia.Silverlight.Play.Common.Extensions.Prism.RegionManager
{ 
    public static class RegionManagerExtensions
    {
        /// <summary>
        /// Shared by every region manager; each later call overwrites it, and GetData ignores its
        /// receiver.
        /// </summary>
        static object data;
        
        public static object GetData(this IRegionManager regionManager )
        {
            return data;
        }
                    
        public static void RequestNavigate(this IRegionManager regionManager, String regionName, String source, Object data)
        {
            RegionManagerExtensions.data = data;

            regionManager.RequestNavigate(regionName, source);
        }

        public static void RequestNavigate(this IRegionManager regionManager, String regionName, Uri source, Object data)
        {
            RegionManagerExtensions.data = data;

            regionManager.RequestNavigate(regionName, source);
        }
    }
}
