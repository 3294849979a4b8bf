// Stand-in for Prism 4 (Microsoft.Practices.Prism.Logging): the logger the bootstrapper writes its
// steps to. The program only imports the namespace; here the messages go to the debug output.
using System.Diagnostics;

namespace Microsoft.Practices.Prism.Logging
{
    public enum Category
    {
        Debug
    }

    public enum Priority
    {
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    public class DebugLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Debug.WriteLine(string.Format("{0} ({1}): {2}", category, priority, message));
        }
    }
}
