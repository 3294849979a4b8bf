/*
 * End-to-end checks for webcams, films on demand and favourites, each driving a fresh TestHost
 * with text commands and asserting on the screen dump it returns. The dump is plain text: each
 * region names its view, elements appear as type, #name, quoted text, and any {states: ...} list.
 * Signed-in tests use the "pelny", "podstawowy" or "nocny" accounts through SignIn. Each test
 * begins with an empty folder, so the favourites list starts empty and only Restart carries saved
 * state over.
 */
using Xunit;

namespace RenbeRia.Silverlight.Play.Tests
{
    // Issue 7: webcams, films on demand and favourites.
    public class VodCamFavTests
    {
        /// <summary>
        /// Shown in a details view while the item is not a favourite; clicking FavoriteButton swaps
        /// it for FavLabel, and a second click swaps it back.
        /// </summary>
        private const string AddLabel = "TextBlock \"Dodaj do ulubionych\"";
        private const string FavLabel = "TextBlock \"Ulubiona stacja\"";

        /// <summary>
        /// Runs signed out, which is why the package button is expected to be disabled.
        /// </summary>
        [Fact]
        public void TheWebcamsTabListsTheWebcamsInOrderWithTheirCategoryBar()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click CamTab");
                Assert.Contains("region WatchedItemsRegion: CamerasItemsView", host.Screen);
                Assert.Contains("{states: DataLoadedState}", host.Screen);
                int rynek = host.Screen.IndexOf("\"Kamera: Rynek\"");
                int plaza = host.Screen.IndexOf("\"Kamera: Plaża\"");
                // IndexOf gives -1 for a missing title, so this one chain checks presence and
                // order together. If Plaża were missing, plaza is -1 and rynek < -1 fails; if
                // Szczyt were missing, plaza < -1 fails.
                Assert.True(rynek > 0 && rynek < plaza && plaza < host.Screen.IndexOf("\"Kamera: Szczyt\""));
                Assert.Contains("region CommandRegion: CamCategoriesView", host.Screen);
                Assert.Contains("TextBlock \"Wszystkie\"", host.Screen);
                Assert.Contains("Button #TwojPakietBtn \"Twój pakiet\" [disabled]", host.Screen);
                Assert.Contains("TextBlock \"Kamery\"", host.Screen);
            }
        }

        /// <summary>
        /// Favourites need an account, so the test signs in before opening the webcam.
        /// </summary>
        [Fact]
        public void AWebcamsHeartIsSavedAndComesBackAfterARestart()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                host.Run("click CamTab");
                host.Run("click Kamera: Plaża");
                Assert.Contains("region DescriptionRegion: CAMDetailsItemsView", host.Screen);
                Assert.Contains("TextBlock #TitleText \"Kamera: Plaża\"", host.Screen);
                Assert.Contains(AddLabel, host.Screen);

                host.Run("click FavoriteButton");
                Assert.Contains(FavLabel, host.Screen);

                // Restart keeps the same folder and server, so whatever the program saved for the
                // account is still there in the new session.
                host.Run("close");
                host.Restart();
                host.SignIn("pelny", "pelny123");
                host.Run("click CamTab");
                host.Run("click Kamera: Plaża");
                Assert.Contains(FavLabel, host.Screen);
            }
        }

        /// <summary>
        /// The "podstawowy" package holds Plaża and Rynek but not Szczyt, so Szczyt's absence shows
        /// that the package filter is on.
        /// </summary>
        [Fact]
        public void WebcamsYourPackageKeepsTheAccountsWebcamsAlsoWithinACategory()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("podstawowy", "podst123");
                host.Run("click CamTab");
                host.Run("click TwojPakietBtn");
                Assert.Contains("\"Kamera: Plaża\"", host.Screen);
                Assert.DoesNotContain("\"Kamera: Szczyt\"", host.Screen);

                // Picking the first category must keep the package filter on, so Szczyt stays
                // hidden.
                host.Run("click CategoriesList 0");
                Assert.Contains("\"Kamera: Rynek\"", host.Screen);
                Assert.DoesNotContain("\"Kamera: Szczyt\"", host.Screen);

                // A second click on the package button turns the filter off, and all webcams
                // return.
                host.Run("click TwojPakietBtn");
                Assert.Contains("\"Kamera: Szczyt\"", host.Screen);

                // Signed out, the bar starts again at all webcams and so does the list.
                host.Run("click TwojPakietBtn");
                // The filter was switched back on just before this, so Szczyt showing after
                // sign-out proves that signing out reset the bar.
                host.Run("click MenuButton");
                host.Run("click LogoutButton");
                host.Run("click CamTab");
                Assert.Contains("{states: AllSelected}", host.Screen);
                Assert.Contains("\"Kamera: Szczyt\"", host.Screen);
            }
        }

        [Fact]
        public void TheFilmsTabListsTheFilmsAndAFilmsHeartTogglesItsFavourite()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                host.Run("click VodTab");
                // The VodTab tab item must report the Enabled state once it is chosen.
                Assert.Contains("BannerMenuItem #VodTab \"Filmy\" {states: Enabled}", host.Screen);
                Assert.Contains("region WatchedItemsRegion: VodItemsView", host.Screen);
                Assert.Contains("\"Góry i doliny\"", host.Screen);
                Assert.Contains("region CommandRegion: VodCategoriesView", host.Screen);
                Assert.Contains("TextBlock \"Filmy\"", host.Screen);
                // The favourites button shows on the bar only when signed in; the signed-out test
                // expects it to be missing.
                Assert.Contains("Button #ShowFavButton \"Ulubione\"", host.Screen);

                host.Run("click Miasto nocą");
                Assert.Contains("region DescriptionRegion: VODDetailsItemsView", host.Screen);
                Assert.Contains("TextBlock #TitleText \"Miasto nocą\"", host.Screen);
                Assert.Contains(AddLabel, host.Screen);
                host.Run("click FavoriteButton");
                Assert.Contains(FavLabel, host.Screen);
                // The heart toggles, so clicking twice leaves the film in its starting state.
                host.Run("click FavoriteButton");
                Assert.Contains(AddLabel, host.Screen);
            }
        }

        [Fact]
        public void FilmsYourPackageStaysOnThroughACategoryAndAll()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("podstawowy", "podst123");
                host.Run("click VodTab");
                host.Run("click TwojPakietBtn");
                Assert.Contains("\"Lato nad jeziorem\"", host.Screen);
                Assert.DoesNotContain("\"Miasto nocą\"", host.Screen);

                host.Run("click CategoriesList 0");
                // Neither a category nor the "all" button clears the package filter here, so
                // Miasto nocą stays hidden until the package button is clicked again.
                host.Run("click AllBtn");
                Assert.Contains("\"Lato nad jeziorem\"", host.Screen);
                Assert.DoesNotContain("\"Miasto nocą\"", host.Screen);

                host.Run("click TwojPakietBtn");
                Assert.Contains("\"Miasto nocą\"", host.Screen);
            }
        }

        [Fact]
        public void TheFavouritesTabListsTheAccountsFavouritesOpensOneAndGoesBack()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                host.Run("click FavTab");
                // With a fresh folder the account has no favourites yet, so the empty-list text
                // must show.
                Assert.Contains("region WatchedItemsRegion: FavItemsView", host.Screen);
                Assert.Contains("region CommandRegion: EmptyView", host.Screen);
                Assert.Contains("{states: FAVVisible}", host.Screen);
                Assert.Contains("TextBlock #NoItemsText", host.Screen);

                // BackBtn leaves the favourites and returns to the TV tab's category list.
                host.Run("click BackBtn");
                Assert.Contains("BannerMenuItem #TVTab \"TV\" {states: Enabled}", host.Screen);
                Assert.Contains("region WatchedItemsRegion: ItemsInCategoryView", host.Screen);

                host.Run("click CamTab");
                host.Run("click Kamera: Plaża");
                host.Run("click FavoriteButton");
                host.Run("click FavTab");
                Assert.Contains("\"Kamera: Plaża\"", host.Screen);
                // Once a favourite exists, the empty-list text must be gone.
                Assert.DoesNotContain("NoItemsText", host.Screen);

                // Opening an item from the favourites uses the Details2View content with the
                // webcam's own details view.
                host.Run("click Kamera: Plaża");
                Assert.Contains("region ContentRegion: Details2View", host.Screen);
                Assert.Contains("region DescriptionRegion: CAMDetailsItemsView", host.Screen);
            }
        }

        [Fact]
        public void AdultFavouritesHideWhileTheSettingIsOn()
        {
            using (var host = TestHost.Start())
            {
                // The "nocny" account is used because it can see Nocne Kino, which the hide
                // setting removes.
                host.SignIn("nocny", "nocny123");
                host.Run("click TVTab");
                host.Run("click Nocne Kino");
                host.Run("click FavoriteButton");
                host.Run("click FavTab");
                Assert.Contains("\"Nocne Kino\"", host.Screen);

                host.Run("click SettingsTab");
                // The setting is a toggle: this check hides the favourite, and the second check
                // below shows it again.
                host.Run("check ValueHideSpecial");
                host.Run("click FavTab");
                Assert.DoesNotContain("\"Nocne Kino\"", host.Screen);

                host.Run("click SettingsTab");
                host.Run("check ValueHideSpecial");
                host.Run("click FavTab");
                Assert.Contains("\"Nocne Kino\"", host.Screen);
            }
        }

        [Fact]
        public void SignedOutTheFavouritesShowTheLockWithItsShopLinkAndTheBarsHideTheirFavouritesButton()
        {
            using (var host = TestHost.Start())
            {
                host.Run("click VodTab");
                // Signed out, the bar starts at all items with the package button disabled and the
                // favourites button hidden.
                Assert.Contains("{states: TwojePakietyDisabledState, AllSelected, TwojPakietUnSelectedState, FavNotVisibleState}", host.Screen);
                Assert.DoesNotContain("ShowFavButton", host.Screen);
                host.Run("click TVTab");
                Assert.DoesNotContain("ShowFavButton", host.Screen);

                host.Run("click FavTab");
                Assert.Contains("region WatchedItemsRegion: FavItemsView", host.Screen);
                Assert.Contains("{states: FAVInvisible}", host.Screen);
                // The shop link opens in the browser, and the host reports this as a "browser:"
                // line on the screen.
                host.Run("click BuyBackageButton");
                Assert.Contains("browser: http://www.tvpackages.example/aktywuj-pakiet#pakiet-optymalny", host.Screen);

                host.SignIn("pelny", "pelny123");
                host.Run("click VodTab");
                // The bar's favourites button switches to the favourites tab itself, with the list
                // visible now that the user is signed in.
                host.Run("click ShowFavButton");
                Assert.Contains("BannerMenuItem #FavTab \"Ulubione\" {states: Enabled}", host.Screen);
                Assert.Contains("{states: FAVVisible}", host.Screen);
            }
        }

        [Fact]
        public void AChannelFromTheRecommendedStripAfterSignInBecomesAFavourite()
        {
            using (var host = TestHost.Start())
            {
                host.SignIn("pelny", "pelny123");
                // The strip takes the recommendations again every 20 seconds.
                host.Run("wait 22");
                // Kino Domowe is clicked in the recommended strip, which is loaded again after
                // sign-in.
                host.Run("click Kino Domowe");
                host.Run("click FavoriteButton");
                host.Run("click FavTab");
                // The strip may still show Kino Domowe, so the check only looks at text from the
                // favourites view onward. If FavItemsView is missing, IndexOf gives -1 and
                // Substring throws, which fails the test.
                string favourites = host.Screen.Substring(host.Screen.IndexOf("FavItemsView"));
                Assert.Contains("TextBlock \"Kino Domowe\"", favourites);
                Assert.DoesNotContain("NoItemsText", favourites);
            }
        }
    }
}
