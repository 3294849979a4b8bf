using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    /// <summary>
    /// Button of the package lists, drawn with an arrow.
    /// </summary>
    public class ArrowButton : Button
    {
    }
}
