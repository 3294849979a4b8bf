/*
 * Child window for upcoming reminders; Unity injects an EventReminderViewModel, which becomes its
 * DataContext and so the source of its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RenbeRia.Silverlight.Play.Common;
using Unity;


namespace RenbeRia.Silverlight.Play.TV.Views
{
    public partial class EventReminder : ChildWindow
    {
        public EventReminder()
        {
            InitializeComponent();
        }

        [Dependency]
        public EventReminderViewModel ViewModel
        {
            get { return DataContext as EventReminderViewModel; }
            set { DataContext = value; }
        }
    }
}
