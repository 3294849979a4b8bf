using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    /// <summary>
    /// List whose rows are drawn in alternating colours.
    /// </summary>
    public class ListBoxWithAlternate : ListBox
    {
    }
}
