/*
 * Extends the media-framework player to attach per-item licence data and to stop playback on
 * blacked-out channels. Outside design mode it subscribes twice to the last-watched item stream.
 * One subscription caches the item and its customer data, which OnMediaPluginLoaded puts on a new
 * license acquirer. The other sets the blackout target, starts a 60-second timer and checks at
 * once. A check asks the data service whether that channel is in blackout and, if so, stops
 * playback and navigates the secondary region to an error page.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Microsoft.SilverlightMediaFramework.Core;
using Microsoft.SilverlightMediaFramework.Plugins;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using RenbeRia.Silverlight.Play.Shell.Views;
using RenbeRia.Silverlight.Play.Common;
using System.Collections.Generic;
using System.Text;

namespace RenbeRia.Silverlight.Play.Common.Views
{
    public class NextPlayer: SMFPlayer
    {
        Details2ViewModel vmodel;
        DataService dataService;
        ILoginService _loginService;
        String currentCustomData;
        DisplayObject currentDisplayObject;
        List<String> blackouted;
        IRegionManager regionManager;
        DispatcherTimer timer;
        DateTime lastcheck;
        DisplayObject forBlackout;
        public NextPlayer()
        {
            // In design mode nothing is resolved or subscribed, so every field stays null.
            if (!Caliburn.Micro.Execute.InDesignMode)
            {
                dataService = ServiceLocator.Current.GetInstance<DataService>();
                _loginService = ServiceLocator.Current.GetInstance<ILoginService>();
                regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
                vmodel = ServiceLocator.Current.GetInstance<Details2ViewModel>();
                vmodel.LastWatchedDisplayObjectObservable().ObserveOnDispatcher()
                    .Subscribe(displayObject =>
                    {
                        // The item is stored even when it is null or a demo, and currentCustomData
                        // then keeps its previous value; OnMediaPluginLoaded checks the item, so
                        // that stale value is not applied.
                        currentDisplayObject = displayObject;
                        if (displayObject != null && !displayObject.IsDemo)
                        {
                            // Only the first package code of the item is used; demo items get no
                            // custom data, nor does a package the user has no licence data for.
                            currentCustomData = _loginService.GetAuthXMLForPackageCode(displayObject.Pakiet[0].code)?.CustomerData;
                        }
                    }, err =>
                    {
                    }, () =>
                    {
                    });
                // Loaded once here; while it is null, runCheck makes no lookup at all.
                subscribeForBlackout();
                blackouted = dataService.GetBlackoutChannels();
            }
        }

        protected override void OnMediaPluginLoaded() 
        {
            base.OnMediaPluginLoaded();
            // Runs after base loading, on the plugin active at that moment; a null or demo item
            // leaves its acquirer untouched.
            if (currentDisplayObject != null && !currentDisplayObject.IsDemo)
            {
                base.ActiveMediaPlugin.LicenseAcquirer = new LicenseAcquirer()
                {
                    ChallengeCustomData = currentCustomData
                };
            }
        }

        /// <summary>
        /// The shown caller starts a timer only when none exists or the existing one is stopped.
        /// </summary>
        public void startBlackoutTimer()
        {
            timer = new DispatcherTimer();
            timer.Tick += async(se, arg) =>
            {
                await runCheck();
            };
            timer.Interval = new TimeSpan(0, 0, 60);
            timer.Start();
        }

        private async Task runCheck()
        {
            Action stop = null;
            if (blackouted != null && forBlackout!=null)
            {
                // The id is captured before the await so the result can be matched to the channel
                // it was asked for.
                String chid = forBlackout.Id;
                if (blackouted.Contains(chid))
                {
                    Blackout bl = null;
                    try
                    {
                        // A failed lookup ends this check without blocking; the next tick tries
                        // again.
                        bl = await dataService.GetBlackoutForChannel(chid);
                    }
                    catch (Exception) { return;}
                    // Re-reads the field after the await so a channel switch during the lookup
                    // prevents blocking the new channel, and no channel (null) blocks nothing.
                    if (forBlackout != null && forBlackout.Id.Equals(chid) && bl.IsBlackout())
                    {
                        // After the await the code may run off the UI thread; there the stop and
                        // the navigation are posted to the dispatcher instead.
                        if (Deployment.Current.Dispatcher.CheckAccess())
                        {
                            AddPlayBlock(forBlackout);
                            this.goToErrorPage(String.Format(CommonResource.BLACKOUT_LICENSE_STOP,forBlackout.ActualTitle));
                        }
                        else
                        {
                            Deployment.Current.Dispatcher.BeginInvoke(stop ?? (stop = () =>
                            {
                                AddPlayBlock(forBlackout);
                                this.goToErrorPage(String.Format(CommonResource.BLACKOUT_LICENSE_STOP,forBlackout.ActualTitle));
                            })
                            );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a relative URI from the page name "Z7Page" followed by the UriQuery text carrying
        /// the message, and navigates the "SecondaryRegion" region to it.
        /// </summary>
        private void goToErrorPage(string message)
        {
            StringBuilder navigationUriSB = new StringBuilder();
            navigationUriSB.Append("Z7Page");
            UriQuery uri = new UriQuery();
            uri.Add("message", message);
            navigationUriSB.Append(uri);
            Uri navigationUri = new Uri(navigationUriSB.ToString(), UriKind.Relative);

            regionManager.RequestNavigate("SecondaryRegion", navigationUri);
        }


        private void subscribeForBlackout()
        {
            // Each new item releases the previous one, becomes the check target and keeps the
            // timer running; with a null item every check returns at once.
            vmodel.LastWatchedDisplayObjectObservable().ObserveOnDispatcher()
            .Subscribe(async(displayObject) =>
            {
                if (forBlackout != null)
                {
                    this.ReleasePlayBlock(forBlackout);
                }
                forBlackout = displayObject;
                if (displayObject != null)
                {
                    if (timer == null || !timer.IsEnabled)
                    {
                        startBlackoutTimer();
                    }
                    try
                    {
                        // Checks at once so a blacked-out channel stops without waiting up to 60
                        // seconds; any error is ignored.
                        await runCheck();
                    }
                    catch (Exception) { }
                }
            }, err =>
            {
            }, () =>
            {
            });
        }

        /// <summary>
        /// Stops the playback of the item under blackout.
        /// </summary>
        public void AddPlayBlock(DisplayObject displayObject)
        {
            // The argument is unused; blocking means stopping the whole player.
            Stop();
        }

        /// <summary>
        /// Called when another item is chosen: the stopped item holds nothing to release, and the
        /// next source plays when it is set.
        /// </summary>
        public void ReleasePlayBlock(DisplayObject displayObject)
        {
        }
    }
}
