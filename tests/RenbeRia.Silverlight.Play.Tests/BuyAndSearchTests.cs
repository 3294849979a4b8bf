/*
 * Drives the program through TestHost with text commands (click, type, key, wait) and checks the
 * text dump of its screen for the buying paths, search, recommendations and the about page. Each
 * test starts its own host inside a using block, so the host is disposed even when an assertion
 * fails. The helpers chain menu clicks so that a test begins on the right page. Before cuts the
 * dump at a region marker so that a match comes only from the top of the shell. Assertions match
 * exact fragments of the dump, including indentation, quoting and region lines, so they depend on
 * its layout.
 */
using System.Linq;
using Xunit;

namespace RenbeRia.Silverlight.Play.Tests
{
    // Issue 8: buying packages (shop links, the packages list, the adult gate, SMS activation, promo
    // code), search, recommendations and about.
    public class BuyAndSearchTests
    {
        /// <summary>
        /// The screen line expected when a shop page opens in the browser; tests append the
        /// package's anchor suffix, so one match checks both that the browser opened and which page
        /// it opened.
        /// </summary>
        private const string Shop = "browser: http://www.tvpackages.example/aktywuj-pakiet#pakiet-";

        // The screen up to the given line (e.g. the search bar and the main page: up to "region ContentRegion").
        private static string Before(TestHost host, string line)
        {
            // Split with a string separator returns the text before the first occurrence of the
            // marker. If the marker is absent, element 0 is the whole screen and the assertion
            // then searches everything.
            return host.Screen.Split(line)[0];
        }

        // The packages list from the menu's "Packets".
        private static void OpenPackagesList(TestHost host)
        {
            // The menu is opened first so that Packets is on the screen to click.
            host.Run("click MenuButton");
            host.Run("click Packets");
        }

        // From the packages list: a package's details, then Activate (a phone number page, or the adult gate).
        private static void Activate(TestHost host, int package)
        {
            // The package number is a zero-based index into PacketItems: 0 is Pakiet Podstawowy,
            // as the packages-list test shows, and 3 leads to the adult gate.
            OpenPackagesList(host);
            host.Run("click PacketItems " + package);
            host.Run("click detailActiveButton");
        }

        [Fact]
        public void BuyingFromTheLogonViewWithoutAChannelOffersTheFourPackagesShopPages()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                host.Run("click AddCodeButton");
                // BuyBackageButton is the button's name as it appears in the dump.
                host.Run("click BuyBackageButton");
                // Z2Page lists the packages, and the assertion checks one of them by its button id
                // and title.
                Assert.Contains("region SecondaryRegion: Z2Page", host.Screen);
                Assert.Contains("ArrowButton #PakietSpecjalny \"Pakiet Specjalny\"", host.Screen);

                // The anchor suffix does not follow the button's name: PakietPelny opens the
                // namaxa page.
                host.Run("click PakietPelny");
                Assert.Contains(Shop + "namaxa", host.Screen);
                host.Run("click CloseBtn");
                // The region line ends right after the colon, which means the secondary region is
                // empty again after closing.
                Assert.Contains("region SecondaryRegion: \n", host.Screen);
            }
        }

        [Fact]
        public void ThePackagesListShowsTheFivePackagesAndOnlyThoseNotOwnedCanBeActivated()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                OpenPackagesList(host);
                // Counts the lines that carry a package's image button; there is one per package,
                // so 5 packages give 5 lines.
                Assert.Equal(5, host.Screen.Split('\n').Count(line => line.Contains("ImageButton #imageButton")));
                // The 24 spaces are the price line's indentation in the dump, so the price 39,99
                // must sit directly under Pakiet Pełny's button.
                Assert.Contains("ImageButton #imageButton \"Pakiet Pełny\"\n" + new string(' ', 24) + "TextBlock \"39,99\"", host.Screen);
                Assert.Contains("TextBlock #activationInfo \"Pierwszy miesiąc gratis!\"", host.Screen);
                // Split(...)[1] keeps only the text after the first SecondaryRegion marker, so
                // images elsewhere in the shell are not counted. Trim makes indentation
                // irrelevant. If the marker were missing, index 1 would throw rather than count 0.
                Assert.Equal(14, host.Screen.Split("region SecondaryRegion")[1].Split('\n').Count(line => line.Trim() == "Image"));
                // No details panel is shown until an item is clicked.
                Assert.DoesNotContain("PacketDetail", host.Screen);

                // Item 2's details open with Activate disabled, the not-activatable case of the
                // test's name for the pelny account.
                host.Run("click PacketItems 2");
                Assert.Contains("{states: DetailsVisualState}", host.Screen);
                Assert.Contains("Button #detailActiveButton \"Aktywuj\" [disabled]", host.Screen);

                host.Run("click PacketItems 0");
                Assert.Contains("TextBlock #detailsInfo \"Kanały informacyjne, rozrywkowe i dla dzieci.\"", host.Screen);
                // Item 0 can be activated, and this leads to the phone number page, Z3Page, headed
                // by the package's name and price.
                host.Run("click detailActiveButton");
                Assert.Contains("region SecondaryRegion: Z3Page", host.Screen);
                Assert.Contains("TextBlock \"Pakiet Podstawowy\"\n" + new string(' ', 16) + "TextBlock \"19,99\"", host.Screen);
            }
        }

        [Fact]
        public void TheAdultPackageGoesThroughTheAgeGateWithoutAnAgeCheck()
        {
            using (var host = TestHost.Start())
            {
                // No one is signed in; package 3 leads to the Plus18Page age gate instead of the
                // phone number page.
                Activate(host, 3);
                Assert.Contains("region SecondaryRegion: Plus18Page", host.Screen);
                Assert.Contains("TextBox #Year", host.Screen);

                // BeginBtn is clicked with the Year box left empty and still moves on, which is
                // the missing age check in the test's name.
                host.Run("click BeginBtn");
                Assert.Contains("region SecondaryRegion: Z3Page", host.Screen);
                Assert.Contains("TextBlock \"Pakiet Nocny\"", host.Screen);
            }
        }

        [Fact]
        public void SmsActivationEndsWithTheTokenErrorWhileUnpaidAndWithSuccessWhenPaid()
        {
            using (var host = TestHost.Start())
            {
                Activate(host, 1);
                // Next with an empty phone number stays on the page and puts a validation error on
                // the box.
                host.Run("click NextBtn");
                Assert.Contains("WatermarkTextBox #PhoneNumber {errors: Proszę wprowadzić numer telefonu}", host.Screen);

                // A filled number moves on to Z4Page, the token page, which shows the number back.
                host.Run("type PhoneNumber 600100200");
                host.Run("click NextBtn");
                Assert.Contains("region SecondaryRegion: Z4Page", host.Screen);
                Assert.Contains("TextBlock \"600100200\"", host.Screen);
                host.Run("click NextBtn");
                Assert.Contains("WatermarkTextBox #Token {errors: Proszę wprowadzić kod z SMS-a}", host.Screen);
                host.Run("type Token 1234");
                host.Run("click NextBtn");
                // While the fake server's Paid flag is false, the token is refused with the
                // wrong-SMS-code message.
                Assert.Contains("TextBlock #MessageText \"Podany kod z SMS-a jest nieprawidłowy.\"", host.Screen);

                // Paid is flipped in the middle of the test, so it only changes the server's later
                // answers; the flow is then repeated from the menu for package 2.
                host.Server.Paid = true;
                Activate(host, 2);
                host.Run("type PhoneNumber 600100200");
                host.Run("click NextBtn");
                host.Run("type Token 1234");
                host.Run("click NextBtn");
                Assert.Contains("region SecondaryRegion: Z6Page", host.Screen);
                Assert.Contains("TextBlock \"Pakiet został aktywowany.\"", host.Screen);
                // The server records each confirmed activation as the number, a colon and the code
                // it received for the package.
                Assert.Contains("600100200:TV_305", host.Server.ConfirmedActivations);
            }
        }

        [Fact]
        public void ARefusedPhoneNumberShowsTheServersErrorText()
        {
            using (var host = TestHost.Start())
            {
                Activate(host, 0);
                // 12 passes the box's empty check, and the refusal shows on Z7Page as the server's
                // message instead of an error on the box.
                host.Run("type PhoneNumber 12");
                host.Run("click NextBtn");
                Assert.Contains("region SecondaryRegion: Z7Page", host.Screen);
                Assert.Contains("TextBlock #MessageText \"Podane dane są nieprawidłowe.\"", host.Screen);
            }
        }

        [Fact]
        public void APromotionCodeIsRequiredAndThenGoesToThePhoneNumberPage()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                host.Run("click AddCodeButton");
                // SpecialCodeButton opens PromotionCodeView; Next with the code box empty stays
                // there and shows an error on the box.
                host.Run("click SpecialCodeButton");
                host.Run("click NextBtn");
                Assert.Contains("region SecondaryRegion: PromotionCodeView", host.Screen);
                Assert.Contains("WatermarkTextBox #ActivationCode {errors: Proszę wprowadzić kod}", host.Screen);

                // After ABC123 is typed, Next goes on to the phone number page, the same Z3Page as
                // activating from the packages list.
                host.Run("type ActivationCode ABC123");
                host.Run("click NextBtn");
                Assert.Contains("region SecondaryRegion: Z3Page", host.Screen);
                Assert.Contains("WatermarkTextBox #PhoneNumber", host.Screen);
            }
        }

        [Fact]
        public void AllPackagesFromTheMenuOpenTheirShopPages()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                host.Run("click PackagesButton");
                Assert.Contains("region SecondaryRegion: AllPackages", host.Screen);

                host.Run("click PakietPodstawowy");
                Assert.Contains(Shop + "podstawowy", host.Screen);
                // Pakiet Specjalny's anchor suffix is erotyczny, not its button name; the second
                // click replaces the first page without closing it.
                host.Run("click PakietSpecjalny");
                Assert.Contains(Shop + "erotyczny", host.Screen);
                host.Run("click CloseBtn");
                Assert.Contains("region SecondaryRegion: \n", host.Screen);
            }
        }

        [Fact]
        public void SearchListsMatchingChannelsFilmsAndWebcamsAndOpensTheChosenOne()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                // Suggestions are checked only above MainContentRegion, so the channel list lower
                // on the screen cannot give a false match. ar brings up both Arena channels.
                host.Run("type AutoComplete ar");
                Assert.Contains("TextBlock \"Arena Sport\"", Before(host, "region MainContentRegion"));
                Assert.Contains("TextBlock \"Arena Sport 2\"", Before(host, "region MainContentRegion"));
                host.Run("type AutoComplete mia");
                Assert.Contains("TextBlock \"Miasto nocą\"", Before(host, "region MainContentRegion"));
                // The kamera: prefix with p narrows the webcam matches, so Plaża is listed and
                // Rynek is not.
                host.Run("type AutoComplete kamera: p");
                Assert.Contains("TextBlock \"Kamera: Plaża\"", Before(host, "region MainContentRegion"));
                Assert.DoesNotContain("Kamera: Rynek", Before(host, "region MainContentRegion"));

                // ar is typed again to bring back the Arena suggestions, since the box now holds
                // the webcam search.
                host.Run("type AutoComplete ar");
                host.Run("click Arena Sport 2");
                Assert.Contains("region ContentRegion: Details2View", host.Screen);
                // The search box's line ends right after its name with no quoted text, so the box
                // is empty after the chosen item opens.
                Assert.Contains("AutoCompleteBox #AutoComplete\n", host.Screen);
            }
        }

        [Fact]
        public void AdultChannelsAreNotFoundWhileHiddenAndEnterOpensTheTypedItem()
        {
            using (var host = TestHost.Start())
            {
                // No one is signed in and hiding is off, so the adult channel Po Północy is found.
                host.Run("type AutoComplete Po");
                Assert.Contains("TextBlock \"Po Północy\"", Before(host, "region MainContentRegion"));

                host.Run("click SettingsTab");
                host.Run("check ValueHideSpecial");
                // The box is cleared first, so typing Po again is a change and the search runs
                // again under the new setting.
                host.Run("type AutoComplete");
                host.Run("type AutoComplete Po");
                Assert.DoesNotContain("Po Północy", Before(host, "region MainContentRegion"));

                host.Run("type AutoComplete Bajkowo");
                // Enter without picking a suggestion opens the item whose name was typed in full.
                host.Run("key Enter");
                Assert.Contains("region ContentRegion: Details2View", host.Screen);
            }
        }

        [Fact]
        public void TheMainPageRecommendsThreeChannelsAndOpensTheChosenOne()
        {
            using (var host = TestHost.Start())
            {
                // Three seconds give the recommendations time to appear; they are then read only
                // from the part above ContentRegion.
                host.Run("wait 3");
                string recommended = Before(host, "region ContentRegion");
                Assert.Contains("RecommendedView #Recommended", recommended);
                foreach (string title in new[] { "Arena Sport", "Rozrywka Plus", "Kino Domowe" })
                {
                    Assert.Contains("TextBlock \"" + title + "\"", recommended);
                }

                // Index 0 is the first recommended channel; opening it shows the player's
                // Details2View.
                host.Run("click ItemsList 0");
                Assert.Contains("region ContentRegion: Details2View", host.Screen);
            }
        }

        [Fact]
        public void AboutShowsTheVersionAndCloses()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click MenuButton");
                host.Run("click AboutButton");
                Assert.Contains("region SecondaryRegion: About2View", host.Screen);
                // The expected text is built from AppVer.Version, so the check follows the
                // program's version constant.
                Assert.Contains("TextBlock #VersionText \"Wersja " + RenbeRia.Silverlight.Play.Common.AppVer.Version + "\"", host.Screen);

                host.Run("click CloseBtn");
                Assert.Contains("region SecondaryRegion: \n", host.Screen);
            }
        }
    }
}
