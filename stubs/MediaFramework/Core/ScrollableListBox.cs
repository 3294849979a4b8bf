// Stand-in for the Silverlight Media Framework (player): the scrolling list the program uses as its
// channel strip. It is a plain ListBox here: scrolling is rendering, which the stand-in does not do.
using System.Windows.Controls;

namespace Microsoft.SilverlightMediaFramework.Core
{
    public class ScrollableListBox : ListBox
    {
    }
}
