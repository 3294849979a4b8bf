// Stand-in for the Silverlight Media Framework (player): the player control. Setting its Playlist
// opens the first item's source asynchronously: on a later dispatcher pass it loads a media plugin
// for it (OnMediaPluginLoaded is where the program sets the licence acquirer) and plays it at a
// constant bit rate: nothing is fetched or decoded. A plugin with a licence acquirer never plays:
// the licence server's stand-in refuses every licence. While playing it hands a VideoStartLog and
// then a VideoQualityLog every 5 seconds to the log agents in Logger.LogAgents, on the UI thread.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.SilverlightMediaFramework.Logging;
using Microsoft.SilverlightMediaFramework.Plugins.Monitoring.Logs;
using Microsoft.SilverlightMediaFramework.Plugins.SmoothStreaming;

namespace Microsoft.SilverlightMediaFramework.Core
{
    public enum FeatureVisibility
    {
        Disabled
    }

    public enum MediaPluginState
    {
        Stopped,
        Playing,
        LicenseRefused
    }

    public class PlaylistItem
    {
        public Uri MediaSource { get; set; }
    }

    public class SMFPlayer : Control, IDisposable
    {
        public static readonly DependencyProperty PlaylistProperty =
            DependencyProperty.Register("Playlist", typeof(ObservableCollection<PlaylistItem>), typeof(SMFPlayer), new PropertyMetadata(null, OnPlaylistChanged));

        private static readonly TimeSpan QualityLogInterval = TimeSpan.FromSeconds(5);

        private DispatcherTimer qualityTimer;
        private PlaylistItem playingItem;
        private Guid playbackId;

        // Setting it plays its first item; an empty or null playlist stops the player.
        public ObservableCollection<PlaylistItem> Playlist
        {
            get { return (ObservableCollection<PlaylistItem>)GetValue(PlaylistProperty); }
            set { SetValue(PlaylistProperty, value); }
        }

        // Set by the program; the stand-in shows no playlist.
        public FeatureVisibility PlaylistVisibility { get; set; }

        public MediaPluginState PlayState { get; private set; }

        // The plugin loaded for the source being played (a new one each time playback starts).
        public SmoothStreamingMediaPlugin ActiveMediaPlugin { get; private set; }

        public void Stop()
        {
            if (qualityTimer != null)
            {
                qualityTimer.Stop();
                qualityTimer = null;
            }
            if (ActiveMediaPlugin != null)
            {
                ActiveMediaPlugin.Stop();
            }
            PlayState = MediaPluginState.Stopped;
        }

        public virtual void Dispose()
        {
            Stop();
            ActiveMediaPlugin = null;
            playingItem = null;
        }

        protected virtual void OnMediaPluginLoaded()
        {
        }

        // The source opens two passes on, after the work the program queues with the new playlist.
        private static void OnPlaylistChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var player = (SMFPlayer)d;
            var playlist = (ObservableCollection<PlaylistItem>)e.NewValue;
            player.Dispatcher.BeginInvoke(() => player.Dispatcher.BeginInvoke(() => player.PlayFirstItem(playlist)));
        }

        // Loads a plugin for the first item's source and plays it; the item already playing goes on.
        // A playlist replaced in the meantime is left to the pass of the one that replaced it.
        private void PlayFirstItem(ObservableCollection<PlaylistItem> playlist)
        {
            if (playlist != Playlist)
            {
                return;
            }
            PlaylistItem item = Playlist == null ? null : Playlist.FirstOrDefault();
            if (item == null || item.MediaSource == null)
            {
                Stop();
                return;
            }
            if (PlayState == MediaPluginState.Playing && item == playingItem)
            {
                return;
            }
            Stop();
            playingItem = item;
            ActiveMediaPlugin = new SmoothStreamingMediaPlugin();
            OnMediaPluginLoaded();
            if (ActiveMediaPlugin.LicenseAcquirer != null && !ActiveMediaPlugin.LicenseAcquirer.AcquireLicense())
            {
                PlayState = MediaPluginState.LicenseRefused;
                return;
            }
            ActiveMediaPlugin.Play();
            PlayState = MediaPluginState.Playing;
            playbackId = Guid.NewGuid();
            SendLog(new VideoStartLog(playbackId));
            qualityTimer = new DispatcherTimer();
            qualityTimer.Interval = QualityLogInterval;
            qualityTimer.Tick += OnQualityTimerTick;
            qualityTimer.Start();
        }

        private void OnQualityTimerTick(object sender, EventArgs e)
        {
            SendLog(new VideoQualityLog(playbackId, playingItem.MediaSource.OriginalString, SmoothStreamingMediaPlugin.BitRate));
        }

        private static void SendLog(Log log)
        {
            foreach (ILogAgent agent in Logger.LogAgents.ToList())
            {
                agent.LogEntry(log);
            }
        }
    }
}
