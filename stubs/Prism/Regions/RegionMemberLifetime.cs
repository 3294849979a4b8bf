// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): how a view says it wants to be dropped
// from its region once deactivated (IRegionMemberLifetime.KeepAlive, [RegionMemberLifetime]), on
// the view or on its DataContext; and [ViewSortHint], the order of views in an ItemsControl or
// Panel region.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionMemberLifetime
    {
        bool KeepAlive { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class RegionMemberLifetimeAttribute : Attribute
    {
        public RegionMemberLifetimeAttribute()
        {
            KeepAlive = true;
        }

        public bool KeepAlive { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}
