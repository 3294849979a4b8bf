/*
 * Drives the running program through a test host: each test starts it with TestHost.Start, sends
 * text commands through Run (click, type, check, wait, show, close) or the SignIn and Restart
 * shortcuts, then asserts on the text of host.Screen and on the requests that host.Server
 * recorded. Two tests dispose the session and delete the store folder under host.Folder before
 * restarting, so the next start has no local store. One test reaches LoginService's private timer
 * list by reflection, so it depends on that field's name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.MenuBar;
using RenbeRia.Silverlight.Play.Common.Services;
using Xunit;

namespace RenbeRia.Silverlight.Play.Tests
{
    // Issue 5: sign-in, sign-out, the menu bar, settings, device unregistering, terms in the app and
    // run statistics; and closing the window (issue 4, job 4).
    public class AccountTests
    {
        /// <summary>
        /// The trailing newline makes this match only the complete screen line of the package
        /// button, not a longer line that begins the same way. Tests treat its presence as the sign
        /// of a signed-in account with a package, and its absence as anonymous.
        /// </summary>
        private const string Unlocked = "Button #TwojPakietBtn \"Twój pakiet\"\n";

        /// <summary>
        /// Counts how often the locked label appears on screen: splitting on a text gives one more
        /// part than it has occurrences, so two occurrences give three parts and the method returns
        /// 3 - 1 = 2.
        /// </summary>
        private static int Locked(TestHost host)
        {
            return host.Screen.Split("\"Poza Twoim pakietem\"").Length - 1;
        }

        [Fact]
        public void TheMenuOpensFromTheBarClosesOnLeavingAndOffersLogoutOnlyWhenSignedIn()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                // While anonymous, the menu offers the sign-in button and is in the DisableLogoff
                // state, with no logout button at all.
                Assert.Contains("Button #AddCodeButton \"Zaloguj\"", host.Screen);
                Assert.Contains("{states: DisableLogoff}", host.Screen);
                Assert.DoesNotContain("LogoutButton", host.Screen);

                // The mouse-leave is raised directly on the menu view of the bar's active view,
                // queued on the main dispatcher with BeginInvoke. The show command that follows
                // reads the screen again, and by then the menu must have closed.
                var menuBar = (MenuBarView)ServiceLocator.Current.GetInstance<IRegionManager>().Regions["LogonRegion"].ActiveViews.First();
                Dispatcher.Main.BeginInvoke(new Action(() => menuBar.ViewModel.MenuView.RaiseMouseLeave()));
                host.Run("show");
                Assert.DoesNotContain("AddCodeButton", host.Screen);
                Assert.Contains("ToggleButton #MenuButton \"Menu\"\n", host.Screen);

                host.SignIn("pelny", "pelny123");
                host.Run("click MenuButton");
                Assert.Contains("{states: EnableLogoff}", host.Screen);
                Assert.Contains("Button #LogoutButton \"Logout\"", host.Screen);
            }
        }

        [Fact]
        public void SigningInClosesThePopupAndReloadsTheListsForTheAccount()
        {
            using (var host = TestHost.Start())
            {
                // Taken before signing in so that the count after sign-in can be compared with it.
                int lockedAnonymous = Locked(host);

                host.SignIn("pelny", "pelny123");
                Assert.Contains("region SecondaryRegion: \n", host.Screen);
                // Only the two adult channels stay outside the account's package.
                Assert.Equal(2, Locked(host));
                // Anonymous, more items are locked than the two that stay locked for this account.
                Assert.True(lockedAnonymous > 2);

                // A password with characters that have a meaning in a web address.
                host.SignIn("znaki", "tv/2030?#100%");
                Assert.Contains("region SecondaryRegion: \n", host.Screen);
            }
        }

        [Fact]
        public void EachSignInErrorShowsItsMessageInThePopup()
        {
            using (var host = TestHost.Start())
            {
                // This login is signed in first, so the last attempt with the same login and
                // password must get the already-active message rather than succeed.
                host.SignIn("pelny", "pelny123");
                host.Run("click MenuButton");
                host.Run("click AddCodeButton");
                host.Run("click LoginButton");
                Assert.Contains("TextBlock #LoginStatus \"Login i hasło są puste\"", host.Screen);

                // A login without a password still gets the empty-fields message; only with both
                // filled does the wrong-password message appear.
                host.Run("type LoginBox podstawowy");
                host.Run("click LoginButton");
                Assert.Contains("TextBlock #LoginStatus \"Login i hasło są puste\"", host.Screen);

                host.Run("type PasswordBox zle");
                host.Run("click LoginButton");
                Assert.Contains("TextBlock #LoginStatus \"Nieprawidłowy login lub hasło.\"", host.Screen);

                host.Run("type LoginBox pelny");
                host.Run("type PasswordBox pelny123");
                host.Run("click LoginButton");
                Assert.Contains("TextBlock #LoginStatus \"Kod logowania jest już aktywny\"", host.Screen);

                // Leaving the popup empties the secondary region, the same check used after a
                // successful sign-in.
                host.Run("click ExitButton");
                Assert.Contains("region SecondaryRegion: \n", host.Screen);
            }
        }

        [Fact]
        public void ACodeBoundToAnotherDeviceIsRefused()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                // The program installed afresh: a new local store, so a new device id.
                host.Session.Dispose();
                Directory.Delete(Path.Combine(host.Folder, "store"), true);
                host.Restart();

                host.SignIn("pelny", "pelny123");
                // Only the beginning of the message is matched, with no closing quote, since the
                // text on screen goes on past it.
                Assert.Contains("TextBlock #LoginStatus \"Kod logowania jest przypisany do innego urządzenia.", host.Screen);
                Assert.DoesNotContain(Unlocked, host.Screen);
            }
        }

        [Fact]
        public void ASavedCodeSignsInByItselfAtTheNextStart()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                host.Run("click AddCodeButton");
                host.Run("type LoginBox pelny");
                host.Run("type PasswordBox pelny123");
                host.Run("check SaveAuthBox");
                host.Run("click LoginButton");
                host.Run("wait 2");

                host.Restart();
                Assert.Contains(Unlocked, host.Screen);
                // Two login requests for this code: one from the click and one made by the program
                // itself after the restart, with no typing in between.
                Assert.Equal(2, host.Server.Requests.Count(r => r.Contains("/auth/login/login/pelny/")));
            }
        }

        [Fact]
        public void SigningOutFromTheMenuReloadsAnonymouslyAndForgetsTheSavedCode()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                host.Run("click AddCodeButton");
                host.Run("type LoginBox pelny");
                host.Run("type PasswordBox pelny123");
                host.Run("check SaveAuthBox");
                host.Run("click LoginButton");
                host.Run("wait 2");
                // The anonymous list loads made so far; signing out must add exactly one more.
                int anonymousLoads = host.Server.Requests.Count(r => r.Contains("/nxtgetpubchnlist"));

                host.Run("click MenuButton");
                host.Run("click LogoutButton");
                Assert.DoesNotContain(Unlocked, host.Screen);
                Assert.Equal(anonymousLoads + 1, host.Server.Requests.Count(r => r.Contains("/nxtgetpubchnlist")));
                host.Run("click MenuButton");
                Assert.Contains("{states: DisableLogoff}", host.Screen);
                Assert.Contains("Button #AddCodeButton \"Zaloguj\"", host.Screen);

                // The code was saved before signing out, so staying anonymous after a restart
                // shows that signing out removed it.
                host.Restart();
                Assert.DoesNotContain(Unlocked, host.Screen);
            }
        }

        [Fact]
        public void SettingsShowTheSwitchesAndTheActiveCodesAndKeepTheSwitchesAcrossRestarts()
        {
            using (var host = TestHost.Start())
            {
                // This title is shown by default and must disappear once ValueHideSpecial is
                // checked, while another title still shows.
                Assert.Contains("TextBlock \"Nocne Kino\"", host.Screen);
                host.Run("click SettingsTab");
                Assert.Contains("region WatchedItemsRegion: SettingsView", host.Screen);
                Assert.Contains("region CommandRegion: EmptyView", host.Screen);
                Assert.Contains("PlayToggleButton #ValueStartFav [checked]", host.Screen);
                Assert.Contains("PlayToggleButton #ValueHideSpecial\n", host.Screen);
                Assert.DoesNotContain("theTable", host.Screen);

                // Each check flips its switch: ValueStartFav goes from checked to unchecked and
                // ValueHideSpecial from unchecked to checked.
                host.Run("check ValueStartFav");
                host.Run("check ValueHideSpecial");
                host.Run("click TVTab");
                Assert.Contains("TextBlock \"Kino Domowe\"", host.Screen);
                Assert.DoesNotContain("TextBlock \"Nocne Kino\"", host.Screen);
                host.SignIn("pelny", "pelny123");
                host.Run("click MenuButton");
                // Opened from the menu while signed in, settings also show the table of active
                // codes, which the anonymous view lacked.
                host.Run("click Downloads");
                Assert.DoesNotContain("AddCodeButton", host.Screen);
                Assert.Contains("region WatchedItemsRegion: SettingsView", host.Screen);
                Assert.Contains("HeaderedItemsControl #theTable", host.Screen);
                Assert.Contains("TextBlock \"31.12.2030\"", host.Screen);

                host.Restart();
                host.Run("click SettingsTab");
                // After the restart the switches keep the values set before it, the reverse of
                // their defaults at the top of the test.
                Assert.Contains("PlayToggleButton #ValueStartFav\n", host.Screen);
                Assert.Contains("PlayToggleButton #ValueHideSpecial [checked]", host.Screen);
            }
        }

        [Fact]
        public void UnregisteringTheDeviceSignsOutAndFreesTheCodeForAnotherDevice()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                host.Run("click SettingsTab");
                host.Run("click UnregDevButton");
                Assert.Contains("TextBlock #QuestionText \"Czy na pewno chcesz wyrejestrować to urządzenie?\"", host.Screen);

                host.Run("click Tak");
                Assert.Contains("TextBlock \"Urządzenie wylogowane poprawnie.\"", host.Screen);
                // The confirmation stays on screen for a while; after waiting, the view has closed
                // and the package button is gone.
                host.Run("wait 3");
                Assert.DoesNotContain("UnregisterDevView", host.Screen);
                Assert.DoesNotContain(Unlocked, host.Screen);
                Assert.Contains(host.Server.Requests, r => r.Contains("/auth/removeequipment/"));

                // A fresh store as in ACodeBoundToAnotherDeviceIsRefused, but here the sign-in
                // succeeds, because unregistering released the code.
                host.Session.Dispose();
                Directory.Delete(Path.Combine(host.Folder, "store"), true);
                host.Restart();
                host.SignIn("pelny", "pelny123");
                Assert.Contains(Unlocked, host.Screen);
            }
        }

        [Fact]
        public void AFailedUnregisteringSaysSoAndLeavesTheAnswerButtonsUsable()
        {
            using (var host = TestHost.Start())
            {
                // No sign-in here, so the unregister attempt ends in the error message and the Yes
                // and No buttons remain on screen.
                host.Run("click SettingsTab");
                host.Run("click UnregDevButton");
                host.Run("click Tak");
                Assert.Contains("TextBlock \"Wystąpił błąd. Spróbuj ponownie później.\"", host.Screen);
                Assert.Contains("Button #YesBtn \"Tak\"\n", host.Screen);
                Assert.Contains("Button #NoBtn \"Nie\"\n", host.Screen);

                // After a failure, No still closes the question and returns to the settings view.
                host.Run("click Nie");
                Assert.DoesNotContain("UnregisterDevView", host.Screen);
                Assert.Contains("region WatchedItemsRegion: SettingsView", host.Screen);
            }
        }

        [Fact]
        public void TheTermsOpenFromTheMenuAndClose()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                host.Run("click RegulaminButton");
                Assert.Contains("region SecondaryRegion: RegulaminInApp", host.Screen);
                Assert.DoesNotContain("AddCodeButton", host.Screen);

                host.Run("click CloseBtn");
                Assert.Contains("region SecondaryRegion: \n", host.Screen);
            }
        }

        [Fact]
        public void TheRunCounterHearsTheAnonymousStartAndEachSignInAndTheSessionIsKeptAlive()
        {
            using (var host = TestHost.Start())
            {
                // The anonymous start is counted under this code, and each sign-in adds its login
                // in order.
                Assert.Equal(new[] { "XXX" }, host.Server.RunCodes);

                host.SignIn("pelny", "pelny123");
                host.SignIn("podstawowy", "podst123");
                Assert.Equal(new[] { "XXX", "pelny", "podstawowy" }, host.Server.RunCodes);

                // The keep-alive timers (first after 5 minutes), one for each code, are made due now.
                var timers = (List<Timer>)typeof(LoginService).GetField("refreshSessionTimers", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(ServiceLocator.Current.GetInstance<ILoginService>());
                // Due time zero with an infinite period makes each timer fire once, right away,
                // and never again, so two codes give exactly two extend-session requests.
                timers.ForEach(timer => timer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan));
                host.Run("wait 1");
                Assert.Equal(2, host.Server.Requests.Count(r => r.Contains("/auth/extendsession/loginhash/")));
            }
        }

        [Fact]
        public void ClosingReleasesTheStreamLockOnlyWhenSignedIn()
        {
            using (var host = TestHost.Start())
            {
                // Closing while anonymous ends the session without any unlock request.
                host.Run("close");
                Assert.True(host.Session.HasExited);
                Assert.DoesNotContain(host.Server.Requests, r => r.Contains("/unlockstream/"));

                host.Restart();
                host.SignIn("pelny", "pelny123");
                // The window waits for the unlock request before it closes.
                var watch = Stopwatch.StartNew();
                host.Run("close");
                // At least two seconds must pass before the close completes, which is how this
                // test shows that the window waited.
                Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(2));
                Assert.True(host.Session.HasExited);
                // The unlock request goes out only for the signed-in session, under the login hash
                // path.
                Assert.Contains(host.Server.Requests, r => r.Contains("/auth/unlockstream/loginhash/"));
            }
        }
    }
}
