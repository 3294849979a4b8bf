using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    /// <summary>
    /// Button drawn in the player style.
    /// </summary>
    public class PlayButton : Button
    {
    }
}
