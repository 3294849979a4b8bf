/*
 * Silverlight view whose view model, injected by Unity property injection, is stored as the data
 * context for its bindings.
 */
#region

using System.Windows.Controls;
using Unity;

#endregion

namespace RenbeRia.Silverlight.Play.Logon.Views
{
	public partial class LogonStatsInfoView : UserControl
	{
		public LogonStatsInfoView()
		{
			InitializeComponent();
		}

		[Dependency]
		public LogonStatsInfoViewModel ViewModel
		{
			// Yields null if the data context is unset or holds another type.
			get { return DataContext as LogonStatsInfoViewModel; }
			set { DataContext = value; }
		}
	}
}
