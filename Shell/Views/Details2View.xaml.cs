/*
 * Shows the view model's functions while the mouse moves over the player and hides them on leave,
 * on a left click or after a spell with no movement. A dispatcher timer started in the constructor
 * checks the time of the last move once per interval. Unity injects the view model, which becomes
 * the data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Models;
using Unity;
using Microsoft.SilverlightMediaFramework.Core;
using System.Windows.Threading;
using System.Reactive.Threading.Tasks;

namespace RenbeRia.Silverlight.Play.Shell.Views
{
    public partial class Details2View : UserControl,IRegionMemberLifetime
    {
       /// <summary>
       /// Before any mouse movement this holds DateTime.MinValue, so the first timer tick hides the
       /// functions.
       /// </summary>
       DateTime whenMenuWithButtonsWasLastShown;
        public Details2View()
        {
            InitializeComponent();
            spawnTimerToHideButtonsWindow(4);
        }
        [Dependency]
        public Details2ViewModel ViewModel
        {
            get { return this.DataContext as Details2ViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Returning true tells Prism to keep this view in its region when it is deactivated.
        /// </summary>
        public bool KeepAlive
        {
            get
            {
                return true;
            }
        }

        private void Player_MouseMove(object sender, MouseEventArgs e)
        {
            whenMenuWithButtonsWasLastShown = DateTime.Now;
            this.ViewModel.CheckAndShowFunctions();
           
        }

        private void Player_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ViewModel.CheckAndHideFunctions();
            Player.PlaylistVisibility = FeatureVisibility.Disabled;
        }

        /// <summary>
        ///  Used to show or hide the playlist button of the player
        /// </summary>
        private void showHideShowPlaylistElement(Visibility visibility)
        {
            // Only Player's direct visual children are visited. The predicate changes the matching
            // button as a side effect, and the returned list is discarded.
            Player.AllChildren<SMFPlayer>((obj) =>
            {
                if (obj is Button && "ShowPlaylistElement".Equals(((Button)obj).Name))
                {
                    ((Button)obj).Visibility = visibility;
                    return true;
                }
                return false;
            });

        }

       


        private void Player_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ViewModel.CheckAndHideFunctions();
            Player.PlaylistVisibility = FeatureVisibility.Disabled;
        }

        /// <summary>
        ///  spawns a timer which will hide the menu buttons.
        /// </summary>
        private void spawnTimerToHideButtonsWindow(int time)
        {
            Action action = () =>
            {
                // The test is strict and runs once per interval. With a 4-second interval, hiding
                // happens more than 4 and up to about 8 seconds after the last move, depending on
                // where the ticks fall.
                if ((DateTime.Now - whenMenuWithButtonsWasLastShown) > TimeSpan.FromSeconds(time))
                {
                    this.ViewModel.CheckAndHideFunctions();
                    Player.PlaylistVisibility = FeatureVisibility.Disabled;
                    return;
                }
            };

            var myDispatchTimer = new DispatcherTimer();
            myDispatchTimer.Tick += (se, arg) =>
            {
                // Runs the action directly on the UI dispatcher thread, otherwise queues it there,
                // since it touches the view model and player.
                if (!Deployment.Current.Dispatcher.CheckAccess())
                    Deployment.Current.Dispatcher.BeginInvoke(action);
                else
                    action();
            };
            myDispatchTimer.Interval = new TimeSpan(0, 0, time);
            myDispatchTimer.Start();
        }
    }
}
