/*
 * Code-behind for a child window that only loads its XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace RenbeRia.Silverlight.Play.Logon.Views
{
	public partial class RegulaminView : ChildWindow
	{
		public RegulaminView()
		{
			InitializeComponent();
		}
	}
}
