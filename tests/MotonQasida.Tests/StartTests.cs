/*
 * Checks the start page and its menu: eleven category tiles named from ListMotonEnglish, a tile
 * tap opening its category, and the menu listing categories and settings. It also checks that the
 * hide-selection mode saves the ticked tiles. StartPage finds the AppStartPage inside the
 * navigation, master-detail and navigation pages that MainPage wraps it in.
 */
using System.Collections.Generic;
using System.Linq;
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using Xamarin.Forms;
using Xunit;

namespace MotonQasida.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartPageShowsTheElevenCategoryTiles()
        {
            var screen = Start();

            Assert.StartsWith("== ميسّر المتون ==", screen);
            Assert.Contains("toolbar: العلامات", screen);
            Assert.Equal(11, Vars.ListMotonArabic.Count);
            // Counting the tile lines, as well as the list length, shows that no tile is missing
            // or extra.
            Assert.Equal(11, screen.Split('\n').Count(l => l.Contains("image button: icon_")));
            foreach (var name in Vars.ListMotonEnglish)
                Assert.Contains($"image button: icon_{name}.png", screen);
        }

        [Fact]
        public void TappingATileOpensItsCategory()
        {
            Start();

            var screen = Tap("icon_" + Vars.ListMotonEnglish[1] + ".png");

            Assert.StartsWith("== " + Vars.ListMotonArabic[1] + " ==", screen);
        }

        [Fact]
        public void MenuShowsTheCategoriesAndSettings()
        {
            Start();

            var screen = App.Run("menu");

            foreach (var name in Vars.ListMotonArabic.Append("الضبط").Append("تخصيص الشاشة"))
                Assert.Contains(name, screen);
        }

        // Hide-selection mode of the start page; its toolbar item then saves the ticked tiles. No tap
        // enters the mode (its one caller is a fallback of the customisation list), so the test calls
        // ShowHide as that caller does.
        [Fact]
        public void HideSelectionAddsToWhatWasHiddenInAnyTileMode()
        {
            Start();
            var hidden = new List<string> { Vars.ListMotonEnglish[0], "tohfa" };
            SharedPrefrence.SetHiddenMoton(hidden);
            App.Restart();
            StartPage().ShowHide(true);
            Tap("icon_" + Vars.ListMotonEnglish[1] + ".png");
            Tap("toolbar: حفظ");
            // Saving appends the newly ticked tile after those already hidden, and the earlier
            // entries keep their order.
            Assert.Equal(hidden.Append(Vars.ListMotonEnglish[1]), SharedPrefrence.GetHiddenMoton());

            // The second half enters the mode again in dark mode, where the page lays its tiles
            // out differently, and checks that the save item still appears.
            SharedPrefrence.SetLightDarkMode(true);
            App.Restart();
            StartPage().ShowHide(true);
            Assert.Contains("toolbar: حفظ", App.Run(""));
        }

        AppStartPage StartPage() => (AppStartPage)((NavigationPage)((MasterDetailPage)((NavigationPage)App.App.MainPage).CurrentPage).Detail).CurrentPage;
    }
}
