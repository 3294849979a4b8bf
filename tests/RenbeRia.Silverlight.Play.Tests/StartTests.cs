/*
 * Checks start-up: the in-browser install page with its terms, the shell filling its regions out
 * of browser, a failing data load, the banner tabs and the handler for unhandled UI-thread
 * exceptions. Each test starts a TestHost and reads its screen dump and the fake server's request
 * log.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using Xunit;

namespace RenbeRia.Silverlight.Play.Tests
{
    // Issue 4: the install page, the start-up into the shell, the banner, closing, unhandled
    // exceptions and Escape.
    public class StartTests
    {
        [Fact]
        public void InBrowserTheTermsAreAcceptedOnceAndTheNextStartSaysInstalled()
        {
            using (var host = TestHost.Start(inBrowser: true))
            {
                Assert.Contains("Regulamin", host.Screen);
                Assert.Contains("Button #AkceptujBtn", host.Screen);

                host.Run("click AkceptujBtn");
                Assert.DoesNotContain("AkceptujBtn", host.Screen);

                // The second in-browser start reports the program as already installed and does
                // not ask for the terms again.
                host.Restart(inBrowser: true);
                Assert.Contains("MessageBox: Aplikacja jest już zainstalowana.", host.Screen);
                Assert.DoesNotContain("AkceptujBtn", host.Screen);
            }
        }

        [Fact]
        public void OutOfBrowserTheShellFillsItsRegionsAfterTheAnonymousDataLoad()
        {
            using (var host = TestHost.Start())
            {
                foreach (string region in new[] { "BannerRegion: BannerView", "SearchRegion: SearchView", "LogonRegion: MenuBarView", "MainContentRegion: MainContentView", "ContentRegion: SGView", "WatchedItemsRegion: ItemsInCategoryView", "CommandRegion: CategoriesView" })
                {
                    Assert.Contains("region " + region, host.Screen);
                }
                // Carriage returns are removed so the empty-region check holds whether the dump
                // ends lines with \r\n or \n.
                Assert.Contains("region SecondaryRegion: \n", host.Screen.Replace("\r", ""));
                // The last CheckTVCode request of the anonymous start carries code=XXX.
                Assert.Contains("code=XXX", host.Server.Requests.Last(r => r.Contains("CheckTVCode")));
            }
        }

        [Fact]
        public void WithTheServerDownTheDataLoadReportsItsProblem()
        {
            using (var host = TestHost.Start())
            {
                // Disposing the fake server before the restart makes the data load fail, so the
                // program shows its download problem message.
                host.Server.Dispose();
                host.Restart();
                Assert.Contains("MessageBox: Problem podczas pobierania danych: ", host.Screen);
            }
        }

        [Fact]
        public void ABannerTabPublishesItsViewAndShowsAsCurrent()
        {
            using (var host = TestHost.Start())
            {
                Assert.Contains("BannerMenuItem #TVTab \"TV\" {states: Enabled}", host.Screen);

                // Choosing the Kamery tab enables it, disables the TV tab and puts the webcam list
                // in the watched items region.
                host.Run("click Kamery");
                Assert.Contains("BannerMenuItem #CamTab \"Kamery\" {states: Enabled}", host.Screen);
                Assert.Contains("BannerMenuItem #TVTab \"TV\" {states: Disabled}", host.Screen);
                Assert.Contains("region WatchedItemsRegion: CamerasItemsView", host.Screen);
            }
        }

        [Fact]
        public void AnUnhandledExceptionOnTheUiThreadShowsTheProgramsApology()
        {
            using (var host = TestHost.Start())
            {
                // Queued on the main dispatcher so the exception is thrown on the UI thread; show
                // then lets the program handle it and draw its message.
                Dispatcher.Main.BeginInvoke(new Action(() => { throw new InvalidOperationException("broken"); }));
                host.Run("show");
                Assert.Contains("MessageBox: Przepraszamy, wystąpił nieznany problem. Proszę ponownie uruchomić aplikację.", host.Screen);
                Assert.Contains("region ContentRegion: SGView", host.Screen);
                // The handler also posts an error report, which the fake server records among its
                // requests.
                Assert.Contains("POST http://www.bugsense.com/api/errors", host.Server.Requests);
            }
        }
    }
}
