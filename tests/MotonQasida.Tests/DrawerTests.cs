/*
 * Each test starts the app and drives it by screen commands (menu, back, and tap or type with item
 * numbers looked up through App.Number). It then checks the printed screen or the preferences
 * saved through SharedPrefrence. Several tests rely on the first category in Vars.ListMotonArabic
 * and Vars.ListMotonEnglish holding tohfa as its first text, with jasaryia among the texts shown
 * under it.
 */
using System.Collections.Generic;
using System.Linq;
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using Xunit;

namespace MotonQasida.Tests
{
    // The drawer, its customisation page and the section search, through the pages a user taps.
    public class DrawerTests : AppTest
    {
        // Start page -> drawer -> "تخصيص الشاشة".
        string OpenCustomisationFromTheDrawer()
        {
            Start();
            App.Run("menu");
            return Tap("تخصيص الشاشة");
        }

        [Fact]
        public void DrawerCustomisationOpensWithAFavouriteSaved()
        {
            Start();
            // The favourite is saved after Start and before Restart, so the restarted app builds
            // its drawer from preferences that already hold it.
            SharedPrefrence.SetFavoriteMoton(new List<string> { "tohfa" });
            App.Restart();
            App.Run("menu");

            Assert.StartsWith("== تخصيص الشاشة ==", Tap("تخصيص الشاشة"));
        }

        [Fact]
        public void TextTickedAgainAfterItsCategoryWasHiddenIsShown()
        {
            OpenCustomisationFromTheDrawer();
            Tap(Vars.ListMotonArabic[0]);
            int text = App.Number("check box") + 2;   // the first text's box, under its category's
            App.Run("tap " + text);
            // The tap before this one hid the first text (the next test checks that). This tap
            // toggles its category's own box, which is the first check box. The next tap toggles
            // the text again, and the text must end ticked and be absent from the hidden list.
            App.Run("tap " + App.Number("check box"));
            var screen = App.Run("tap " + text);

            Assert.Contains("[" + text + "] check box: [x]", screen);
            Assert.DoesNotContain("tohfa", SharedPrefrence.GetHiddenMoton());
        }

        [Fact]
        public void TextHiddenFromTheDrawerIsGoneFromItsCategoryAtOnce()
        {
            OpenCustomisationFromTheDrawer();
            Tap(Vars.ListMotonArabic[0]);
            App.Run("tap " + (App.Number("check box") + 2));
            App.Run("back");
            App.Run("back");   // the drawer, still open under the page, closes

            // Opens the first category from its icon on the start page without a restart, so the
            // hidden text must already be gone from its list.
            var screen = Tap("icon_" + Vars.ListMotonEnglish[0] + ".png");

            Assert.DoesNotContain("icon_tohfa.png", screen);
            Assert.Contains("icon_jasaryia.png", screen);
        }

        [Fact]
        public void SearchIgnoresTheQuerysDiacriticsAndListsAVerseOnce()
        {
            Start();
            Tap("icon_" + Vars.ListMotonEnglish[0] + ".png");
            Tap("icon_tohfa.png");
            // Picks the first section that has at least one verse containing a letter.
            var section = Vars.fileReader.DicTitles.First(kv => kv.Value.Any(h => h.Any(char.IsLetter)));
            // A word in both halves of the first verse, typed with a diacritic added to each letter.
            string word = Functions.FormatStringAccents(section.Value[0]).Split(' ')[0];
            // Puts the same word at the start of the second half as well, so the verse matches
            // twice but must still be listed only once.
            Vars.fileReader.DicTitles[section.Key][1] = word + " " + section.Value[1];
            string typed = string.Concat(word.Select(c => c + "\u064E"));

            Tap("toolbar: بحث");
            App.Run($"type {App.Number("entry:")} {typed}");
            var screen = Tap("button: بحث");

            // DicTitlesCount gives the verse number of the section's first verse, and exactly one
            // result line may carry that number.
            Assert.Equal(1, screen.Split('\n').Count(l => l.Contains("] " + Vars.fileReader.DicTitlesCount[section.Key][0] + " | ")));
        }

        [Fact]
        public void DrawerOpensTheSameTextTwice()
        {
            Start();
            App.Run("menu");
            Tap(Vars.ListMotonArabic[0]);
            Tap(Vars.DicListMotonArabic[Vars.ListMotonEnglish[0]][0]);
            App.Run("back");
            App.Run("back");
            App.Run("menu");

            // Opens the same text a second time from the drawer; its verse range starting at 1
            // must show again.
            Tap(Vars.DicListMotonArabic[Vars.ListMotonEnglish[0]][0]);

            Assert.Contains("من 1 إلى", App.Screen);
        }
    }
}
