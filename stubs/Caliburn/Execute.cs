// Stand-in for the Silverlight part of Caliburn.Micro: the program asks only whether it runs in a designer.
using System.ComponentModel;

namespace Caliburn.Micro
{
    public static class Execute
    {
        public static bool InDesignMode
        {
            get { return DesignerProperties.IsInDesignTool; }
        }
    }
}
