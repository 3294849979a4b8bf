// Stand-in for the Sterling object database: its default logger. Once one is created, the
// database's saves, deletes and truncations are written to the debug output.
using System.Diagnostics;

namespace Wintellect.Sterling
{
    public enum SterlingLogLevel
    {
        Verbose
    }

    public class SterlingDefaultLogger
    {
        private static SterlingDefaultLogger current;

        private readonly SterlingLogLevel level;

        public SterlingDefaultLogger(SterlingLogLevel level)
        {
            this.level = level;
            current = this;
        }

        internal static void Write(string message)
        {
            var logger = current;
            if (logger != null)
            {
                Debug.WriteLine("Sterling " + logger.level + ": " + message);
            }
        }
    }
}
