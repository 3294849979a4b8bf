using System;
using System.Collections.Generic;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    /// <summary>
    /// Orders packages by their own comparison, i.e. by tier for Package.
    /// </summary>
    public class PackageComparer<T> : IComparer<T> where T : IComparable<T>
    {
        public int Compare(T x, T y)
        {
            return x.CompareTo(y);
        }
    }
}
