// Stand-in for the Sterling object database: marks a property that is not stored.
using System;

namespace Wintellect.Sterling.Serialization
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SterlingIgnoreAttribute : Attribute
    {
    }
}
