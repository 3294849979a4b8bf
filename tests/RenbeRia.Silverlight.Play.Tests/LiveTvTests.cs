/*
 * Checks the live TV screens through TestHost: the channel list and its filters, hiding adult
 * channels, the player and its details, licences, the stream lock, blackouts, favourites,
 * reminders, the programme guide and the playback statistics. The helpers cut the screen dump down
 * to the channel list, or to one channel's item, so that assertions cannot match text elsewhere on
 * the screen. Start, Restart and SignIn poll with WaitFor until a marker shows, because the data
 * can finish loading after the host reports idle. Some tests reach into the running program
 * directly, through the service locator, a private timer read by reflection and the media plugin's
 * last created element.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Threading;
using CommonServiceLocator;
using Microsoft.SilverlightMediaFramework.Plugins.SmoothStreaming;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.TV.Views;
using Xunit;

namespace RenbeRia.Silverlight.Play.Tests
{
    // Issue 6: the TV channel list and its filters, hiding adult channels, the player screen with the
    // channel details, blackouts, the stream lock, favourites, reminders, the programme guide and the
    // playback statistics; issue 4, job 6: Escape leaves the player.
    public class LiveTvTests
    {
        /// <summary>
        /// The marker a channel item shows when the channel is outside the user's packages.
        /// </summary>
        private const string Locked = "TextBlock \"Poza Twoim pakietem\"";

        // The channel list part of the screen (TV tab).
        private static string ChannelList(string screen)
        {
            // The list runs from the WatchedItemsRegion marker to the SecondaryRegion marker,
            // which must come after it. If either marker is missing, IndexOf gives -1 and
            // Substring throws.
            int start = screen.IndexOf("region WatchedItemsRegion");
            return screen.Substring(start, screen.IndexOf("region SecondaryRegion") - start);
        }

        // The lines of the channel list item showing the title, up to the next item.
        private static string Item(string screen, string title)
        {
            string list = ChannelList(screen);
            // The item runs from its title's TextBlock to the next ListBoxItem line, or to the end
            // of the list for the last item. For Wiadomości 24 that takes in its programme titles,
            // the % line and the lock text. A title that is not listed gives start -1, and IndexOf
            // then throws instead of returning an empty item.
            int start = list.IndexOf("TextBlock \"" + title + "\"");
            int end = list.IndexOf("ListBoxItem", start);
            return list.Substring(start, (end < 0 ? list.Length : end) - start);
        }

        private static bool Lists(string screen, string title)
        {
            // Matches only a title TextBlock inside the channel list, not the same text in the
            // player or the search box.
            return ChannelList(screen).Contains("TextBlock \"" + title + "\"");
        }

        // Lets the program run until the screen shows the text (at most ten seconds).
        private static void WaitFor(TestHost host, string text)
        {
            // 20 rounds of half a second give at most ten seconds. On timeout the loop just ends,
            // so the test's next assertion reports the failure.
            for (int i = 0; i < 20 && !host.Screen.Contains(text); i++)
            {
                host.Run("wait 0.5");
            }
        }

        // Starts the program and lets it load its data: the host may report it idle a moment before
        // the load ends.
        private static TestHost Start()
        {
            var host = TestHost.Start();
            WaitFor(host, Loaded);
            return host;
        }

        /// <summary>
        /// By default waits for the loaded list; tests pass SignedIn when a saved login should sign
        /// the program in by itself after the restart.
        /// </summary>
        private static void Restart(TestHost host, string shown = Loaded)
        {
            host.Restart();
            WaitFor(host, shown);
        }

        /// <summary>
        /// The visual state of the channel list's grid once its data is in.
        /// </summary>
        private const string Loaded = "{states: DataLoadedState}";

        // Signs in and waits for the signed-in list ("Twój pakiet" enabled).
        private static void SignIn(TestHost host, string login, string password)
        {
            host.SignIn(login, password);
            WaitFor(host, SignedIn);
        }

        /// <summary>
        /// The button's text followed directly by a line end, without the [disabled] suffix it has
        /// before signing in, so it only matches the enabled button.
        /// </summary>
        private const string SignedIn = "\"Twój pakiet\"\n";

        [Fact]
        public void TheTvListShowsTheChannelsWithTheProgrammeOnAirLockedByTheUsersPackages()
        {
            using (var host = Start())
            {
                Assert.Contains("Grid #LayoutRoot {states: DataLoadedState}", ChannelList(host.Screen));
                // The news channel must come before Arena Sport in the list.
                Assert.True(ChannelList(host.Screen).IndexOf("Wiadomości 24") < ChannelList(host.Screen).IndexOf("Arena Sport"));
                string news = Item(host.Screen, "Wiadomości 24");
                // This Contains overload passes when at least one of the three titles is in the
                // item, so the test holds whichever programme is on air.
                Assert.Contains(new[] { "Serwis informacyjny", "Pogoda", "Rozmowa dnia" }, news.Contains);
                Assert.Contains("TextBlock \"%\"", news);
                Assert.Contains(Locked, news);
                Assert.DoesNotContain(Locked, Item(host.Screen, "Bajkowo"));
                // Without signing in, the Twój pakiet filter is disabled.
                Assert.Contains("Button #TwojPakietBtn \"Twój pakiet\" [disabled]", host.Screen);

                SignIn(host, "podstawowy", "podst123");
                // The podstawowy account unlocks the news channel but not the sport channel.
                Assert.DoesNotContain(Locked, Item(host.Screen, "Wiadomości 24"));
                Assert.Contains(Locked, Item(host.Screen, "Arena Sport"));
                Assert.DoesNotContain("Twój pakiet\" [disabled]", host.Screen);
            }
        }

        [Fact]
        public void CategoriesAllAndYourPackageFilterTheList()
        {
            using (var host = Start())
            {
                SignIn(host, "podstawowy", "podst123");
                // The Sport category lists both Arena channels and drops the news channel.
                host.Run("click Sport");
                Assert.True(Lists(host.Screen, "Arena Sport") && Lists(host.Screen, "Arena Sport 2"));
                Assert.False(Lists(host.Screen, "Wiadomości 24"));

                // A category with the package flag: podstawowy has no sport channel.
                host.Run("click TwojPakietBtn");
                Assert.False(Lists(host.Screen, "Arena Sport"));

                // All drops the category but keeps the package flag: only the allowed channels.
                host.Run("click AllBtn");
                Assert.True(Lists(host.Screen, "Wiadomości 24") && Lists(host.Screen, "Rozrywka Plus"));
                Assert.False(Lists(host.Screen, "Arena Sport") || Lists(host.Screen, "Bajkowo"));

                // A second click turns the package flag off, bringing back the channels outside
                // the package, the adult one included.
                host.Run("click TwojPakietBtn");
                Assert.True(Lists(host.Screen, "Arena Sport") && Lists(host.Screen, "Po Północy"));
            }
        }

        [Fact]
        public void HidingAdultChannelsHidesThemInTheListTheCategoriesAndTheFavourites()
        {
            using (var host = Start())
            {
                SignIn(host, "nocny", "nocny123");
                // The nocny account's channel is made a favourite from the player and then looked
                // up in the favourites view; Substring throws if FavView is not on the screen.
                host.Run("click Nocne Kino");
                host.Run("click FavoriteButton");
                host.Run("click FavListButton");
                Assert.Contains("TextBlock \"Nocne Kino\"", host.Screen.Substring(host.Screen.IndexOf("Grid #FavView")));

                host.Run("click SettingsTab");
                host.Run("check ValueHideSpecial");
                host.Run("click TVTab");
                Assert.False(Lists(host.Screen, "Nocne Kino") || Lists(host.Screen, "Po Północy"));
                Assert.True(Lists(host.Screen, "Wiadomości 24"));
                // The adult category's label is gone while the children's category stays.
                Assert.DoesNotContain("TextBlock \"Dla dorosłych\"", host.Screen);
                Assert.Contains("TextBlock \"Dla dzieci\"", host.Screen);

                // Opening a channel brings back the player's favourites view, which no longer
                // lists the hidden channel.
                host.Run("click Wiadomości 24");
                Assert.DoesNotContain("Nocne Kino", host.Screen.Substring(host.Screen.IndexOf("Grid #FavView")));
            }
        }

        [Fact]
        public void OpeningAChannelPlaysItWithTheStripAndTheDetailsAndBackReturnsToTheList()
        {
            using (var host = Start())
            {
                host.Run("click Bajkowo");
                Assert.Contains("region ContentRegion: Details2View", host.Screen);
                // Opening a channel moves the content region to the player, and the player line
                // shows the stream it plays.
                Assert.Contains("NextPlayer #Player \"Playing http://media.tvservice.example/live/6/manifest\"", host.Screen);
                Assert.Contains("TextBlock #ChannelTitle \"Bajkowo\"", host.Screen);
                // The strip of channels under the player is searched from WatchedItemsList on.
                Assert.Contains("TextBlock \"Po Północy\"", host.Screen.Substring(host.Screen.IndexOf("WatchedItemsList")));
                Assert.DoesNotContain("Przepraszamy", host.Screen);

                // Selecting index 3 in the strip switches the player to Rozrywka Plus without
                // leaving the player.
                host.Run("select WatchedItemsList 3");
                Assert.Contains("live/4/manifest\"", host.Screen);
                Assert.Contains("TextBlock #ChannelTitle \"Rozrywka Plus\"", host.Screen);

                // The controls show on mouse move and hide when the mouse rests.
                Assert.DoesNotContain("BackBtn", host.Screen);
                host.Run("move Player");
                Assert.Contains("Button #BackBtn \"Powrót\"", host.Screen);
                // After nine seconds without mouse movement the controls have hidden again.
                host.Run("wait 9");
                Assert.DoesNotContain("BackBtn", host.Screen);

                // The mouse is moved again because Back can only be clicked while the controls
                // show.
                host.Run("move Player");
                host.Run("click BackBtn");
                Assert.Contains("region ContentRegion: SGView", host.Screen);
                Assert.Contains("region WatchedItemsRegion: ItemsInCategoryView", host.Screen);
            }
        }

        [Fact]
        public void AChannelGetsTheLicenceDataOfItsOwnPackageAndIsRefusedADemoChannelPlaysWithout()
        {
            using (var host = Start())
            {
                SignIn(host, "nocny", "nocny123");
                // Decodes the base64 custom data that the last created media element's licence
                // acquirer sends. Being a Func, it reads the current instance at each call, after
                // each channel change.
                Func<string> licenceData = () => Encoding.UTF8.GetString(Convert.FromBase64String(SmoothStreamingMediaPlugin.MediaElementLastInstance.LicenseAcquirer.ChallengeCustomData));
                host.Run("click Wiadomości 24");
                // For the nocny account, the news channel's licence data names the account and the
                // package TV_303.
                Assert.StartsWith("licence;account=nocny;packages=TV_303;", licenceData());
                // Index 6 in the strip is refused a licence, and its data names TV_XXX instead.
                host.Run("select WatchedItemsList 6");
                Assert.Contains("NextPlayer #Player \"Licence refused http://media.tvservice.example/live/7/manifest\"", host.Screen);
                Assert.StartsWith("licence;account=nocny;packages=TV_XXX;", licenceData());

                // Index 5 plays with no licence acquirer at all.
                host.Run("select WatchedItemsList 5");
                Assert.Contains("NextPlayer #Player \"Playing http://media.tvservice.example/live/6/manifest\"", host.Screen);
                Assert.Null(SmoothStreamingMediaPlugin.MediaElementLastInstance.LicenseAcquirer);
            }
        }

        [Fact]
        public void EscapeLeavesThePlayerForTheLists()
        {
            using (var host = Start())
            {
                host.Run("click Bajkowo");
                Assert.Contains("live/6/manifest\"", host.Screen);
                host.Run("key Escape");
                Assert.Contains("region ContentRegion: SGView", host.Screen);
            }
        }

        [Fact]
        public void AStreamLockHeldElsewhereStopsPlaybackWithTheProgramsMessage()
        {
            using (var host = Start())
            {
                host.Run("click MenuButton");
                host.Run("click AddCodeButton");
                // The login form is used instead of host.SignIn so that SaveAuthBox can be
                // checked; the saved login lets the next run sign in by itself.
                host.Run("type LoginBox pelny");
                host.Run("type PasswordBox pelny123");
                host.Run("check SaveAuthBox");
                host.Run("click LoginButton");
                WaitFor(host, SignedIn);
                host.Run("click Wiadomości 24");
                Assert.Contains("live/1/manifest\"", host.Screen);
                // Playing the channel sent a lockstream request to the fake server.
                Assert.Contains(host.Server.Requests, r => r.Contains("/auth/lockstream/loginhash/"));

                // The next run signs in again with a new session while the first still holds the lock.
                Restart(host, SignedIn);
                host.Run("click Wiadomości 24");
                Assert.Contains("MessageBox: Strumień jest oglądany na innym urządzeniu.", host.Screen);
                // The lock refusal shows a message box and stops the player.
                Assert.Contains("NextPlayer #Player \"Stopped\"", host.Screen);
            }
        }

        [Fact]
        public void ABlackedOutChannelIsStoppedWithTheLicenceMessageUntilAnotherChannelIsChosen()
        {
            using (var host = Start())
            {
                SignIn(host, "pelny", "pelny123");
                // Arena Sport 2 is in a blackout: the player stops and Z7Page shows the licence
                // message.
                host.Run("click Arena Sport 2");
                Assert.Contains("NextPlayer #Player \"Stopped\"", host.Screen);
                Assert.Contains("region SecondaryRegion: Z7Page", host.Screen);
                Assert.Contains("jest w tej chwili niedostępna ze względów licencyjnych.", host.Screen);

                // Once the message is closed, another channel from the strip plays and the message
                // page does not come back.
                host.Run("click CloseBtn");
                host.Run("select WatchedItemsList 5");
                Assert.Contains("NextPlayer #Player \"Playing http://media.tvservice.example/live/6/manifest\"", host.Screen);
                Assert.DoesNotContain("Z7Page", host.Screen);
            }
        }

        [Fact]
        public void TheDetailsPanelShowsTheComingProgrammesAndAFavouriteSurvivesARestart()
        {
            using (var host = Start())
            {
                SignIn(host, "pelny", "pelny123");
                host.Run("click Wiadomości 24");
                Assert.Contains("TextBlock #ChannelDescription \"Informacje z kraju i ze świata przez całą dobę.\"", host.Screen);
                // The programme guide list stays hidden until its arrow is clicked.
                Assert.DoesNotContain("#EpgList", host.Screen);

                host.Run("click ArrowShowEpgList");
                host.Run("click EpgList 0");
                string details = host.Screen.Substring(host.Screen.IndexOf("ScrollViewer #DetailsGrid"));
                // At least one of the three programme descriptions must be in the details panel of
                // the first guide entry.
                Assert.Contains(new[] { "Najważniejsze wiadomości z kraju i ze świata.", "Prognoza pogody na najbliższe dni.", "Rozmowa z gościem o sprawach bieżących." }, details.Contains);
                host.Run("click EpgDetailsCloseButton");
                Assert.DoesNotContain("DetailsGrid", host.Screen);

                host.Run("click FavoriteButton");
                // After the heart is clicked, its label reads Ulubiona stacja.
                Assert.Contains("TextBlock \"Ulubiona stacja\"", host.Screen);
                host.Run("click FavListButton");
                Assert.Contains("TextBlock \"Wiadomości 24\"", host.Screen.Substring(host.Screen.IndexOf("Grid #FavView")));

                // Closed (the stream unlocked) and signed in again: the program starts with the favourite.
                host.Run("close");
                Restart(host);
                // The test waits for the favourite's label instead of SignedIn, since after
                // signing in the program opens the favourite channel in the player.
                host.SignIn("pelny", "pelny123");
                WaitFor(host, "Ulubiona stacja");
                Assert.Contains("TextBlock #ChannelTitle \"Wiadomości 24\"", host.Screen);
                Assert.Contains("TextBlock \"Ulubiona stacja\"", host.Screen);
            }
        }

        [Fact]
        public void TheHeartOfAFavouriteTakesItOffAlsoAfterARestart()
        {
            using (var host = Start())
            {
                // No one is signed in, so this favourite has to survive the restart without an
                // account.
                host.Run("click Bajkowo");
                host.Run("click FavoriteButton");
                Restart(host);
                host.Run("click Bajkowo");
                Assert.Contains("TextBlock \"Ulubiona stacja\"", host.Screen);
                host.Run("click FavoriteButton");
                Assert.Contains("TextBlock \"Dodaj do ulubionych\"", host.Screen);
            }
        }

        [Fact]
        public void AReminderIsStoredTakenOffAgainAndShownOnTheGuidesTimeline()
        {
            using (var host = Start())
            {
                host.Run("click Wiadomości 24");
                host.Run("click ArrowShowEpgList");
                host.Run("click CalendarButton");
                // The calendar button of the first guide entry stores a reminder, and its icon
                // shows the added state.
                Assert.Contains("Image \"/Assets/addedToCalendarIcon.png\"", host.Screen);

                host.Run("click EpgTab");
                // The EPG tab swaps the command region to the guide's categories.
                Assert.Contains("region CommandRegion: EPGCategoriesView", host.Screen);
                // The guide's rows: each channel with its programmes of the page's four hours.
                string guide = host.Screen.Substring(host.Screen.IndexOf("region WatchedItemsRegion: TVChannelsView"));
                int news = guide.IndexOf("TextBlock \"Wiadomości 24\""), sport = guide.IndexOf("TextBlock \"Arena Sport\"");
                // news > 0 proves the news row was found, and sport > news makes the slice between
                // them the news row only.
                Assert.True(news > 0 && sport > news);
                Assert.All(new[] { "Serwis informacyjny", "Pogoda", "Rozmowa dnia" }, title => Assert.Contains("TextBlock #ProgramTitle \"" + title + "\"", guide.Substring(news, sport - news)));
                Assert.Contains("TextBlock #ProgramTitle \"Magazyn sportowy\"", guide.Substring(sport));
                // Each of the guide's dates is one segment of the request's path.
                Assert.Matches("/startDate/[^/]+/endDate/[^/?]+\\?", host.Server.Requests.Last(r => r.Contains("/nxtgetepgall/")));
                // The reminder timeline shows a count of one for the stored reminder.
                Assert.Contains("TextBlock \"(1)\"", host.Screen.Substring(host.Screen.IndexOf("CalendarView #ReminderTimeLine")));

                Restart(host);
                host.Run("click Wiadomości 24");
                host.Run("click ArrowShowEpgList");
                // After a restart the reminder is still stored; clicking the button again takes it
                // off, so the icon goes.
                Assert.Contains("/Assets/addedToCalendarIcon.png", host.Screen);
                host.Run("click CalendarButton");
                Assert.DoesNotContain("/Assets/addedToCalendarIcon.png", host.Screen);

                Restart(host);
                host.Run("click Wiadomości 24");
                host.Run("click ArrowShowEpgList");
                // The removal is stored too, so after another restart the icon stays off.
                Assert.DoesNotContain("/Assets/addedToCalendarIcon.png", host.Screen);
            }
        }

        [Fact]
        public void TheReminderWindowListsTheProgrammesStartingWithinFifteenMinutes()
        {
            using (var host = Start())
            {
                // The data service and the list's view model come from the program's service
                // locator. The private reminderTimer field is read by reflection, so renaming it
                // makes GetField return null and the test throw.
                var data = ServiceLocator.Current.GetInstance<DataService>();
                var timer = (DispatcherTimer)typeof(ItemsInCategoryViewModel).GetField("reminderTimer", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(ServiceLocator.Current.GetInstance<ItemsInCategoryViewModel>());
                DateTime now = DateTime.Now;
                // The saves and the timer change are queued on the main dispatcher so they run on
                // the program's UI thread. The async lambda runs as a fire-and-forget Action.
                Dispatcher.Main.BeginInvoke(new Action(async () =>
                {
                    // Ten minutes ahead falls within the fifteen-minute window, so this one must
                    // show.
                    await data.SaveCalendarItem(new CalendarItem { StartTime = now.AddMinutes(10), StopTime = now.AddMinutes(40), ChannelId = "1", Title = "Za dziesięć minut" });
                    // The same channel and time a day later is a reminder of its own.
                    await data.SaveCalendarItem(new CalendarItem { StartTime = now.AddDays(1).AddMinutes(10), StopTime = now.AddDays(1).AddMinutes(40), ChannelId = "1", Title = "Jutro" });
                    // Twenty minutes ahead is outside the window, so this one must not show.
                    await data.SaveCalendarItem(new CalendarItem { StartTime = now.AddMinutes(20), StopTime = now.AddMinutes(50), ChannelId = "2", Title = "Za dwadzieścia minut" });
                    // The channel list's 15-minute check, run now instead of in 15 minutes.
                    timer.Interval = TimeSpan.FromSeconds(1);
                    timer.Start();
                }));
                // Waits up to ten seconds for the reminder window to open once the one-second
                // interval has fired.
                WaitFor(host, "EventReminder");
                string window = host.Screen.Substring(host.Screen.IndexOf("EventReminder"));
                Assert.Contains("TextBlock \"Wiadomości 24\"", window);
                Assert.Contains("TextBlock \"Za dziesięć minut\"", window);
                Assert.DoesNotContain("Za dwadzieścia minut", window);
            }
        }

        [Fact]
        public void PlayingAChannelSendsItsPlaybackStatistics()
        {
            using (var host = Start())
            {
                host.Run("click Bajkowo");
                // Quality logs every 5 seconds, batched every 10.
                for (int i = 0; i < 15 && !host.Server.SavedStats.Any(); i++)
                {
                    host.Run("wait 1");
                }
                // contentName 6 is the id in Bajkowo's stream path; the quality and network type
                // are the values the stats must carry.
                Assert.Contains(host.Server.SavedStats, stat => stat["contentName"] == "6" && stat["transmissionQuality"] == "2000000" && stat["networkType"] == "desktop");
            }
        }
    }
}
