using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    /// <summary>
    /// Switch drawn in the player style.
    /// </summary>
    public class PlayToggleButton : ToggleButton
    {
    }
}
