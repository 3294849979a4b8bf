using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    /// <summary>
    /// Button that shows an image as its content.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
