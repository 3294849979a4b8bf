using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    /// <summary>
    /// Text box for codes and phone numbers.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
    }
}
