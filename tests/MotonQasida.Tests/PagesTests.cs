/*
 * Walks the reading pages through the app host and compares what is shown with the catalogue data
 * in Vars. Settings written through SharedPrefrence are followed by App.Restart so the app reads
 * them at start. State the screen text does not show, such as the selected verse or a background
 * colour, is read from the page on top of the navigation stack.
 */
using System.Collections.Generic;
using System.Linq;
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using Xamarin.Forms;
using Xunit;

namespace MotonQasida.Tests
{
    // The reading pages: category texts (MainIcons), verses (AbyatList), Suggestions, themes.
    public class PagesTests : AppTest
    {
        /// <summary>
        /// Re-read on every access, so it follows each tap and back.
        /// </summary>
        Page Current => App.App.MainPage.Navigation.NavigationStack.Last();

        // Start page -> first category -> its first text -> the list of its sections.
        string OpenFirstTextSections()
        {
            Start();
            Tap("icon_" + Vars.ListMotonEnglish[0] + ".png");
            return Tap("icon_" + Vars.DicListMotonEnglish[Vars.ListMotonEnglish[0]][0] + ".png");
        }

        [Fact]
        public void ACategoryOpensItsTextsThenSectionsThenNumberedVerses()
        {
            Start();
            var screen = Tap("icon_" + Vars.ListMotonEnglish[0] + ".png");
            foreach (var text in Vars.DicListMotonEnglish[Vars.ListMotonEnglish[0]])
                Assert.Contains("image button: icon_" + text + ".png", screen);
            // The page's loaded list must equal the category's texts in the same order, since
            // later steps index into both.
            Assert.Equal(Vars.DicListMotonEnglish[Vars.ListMotonEnglish[0]], Vars.ListQaseadEnglish);

            Tap("icon_" + Vars.ListQaseadEnglish[0] + ".png");
            // ElementAt(1) takes the second section, whose first verse number must be above 1, so
            // the check covers numbering that does not begin at 1.
            var section = Vars.fileReader.DicTitles.Keys.ElementAt(1);
            screen = Tap(section);

            Assert.StartsWith("== " + section + " ==", screen);
            var halves = Vars.fileReader.DicTitles[section];
            var numbers = Vars.fileReader.DicTitlesCount[section];
            Assert.True(numbers[0] > 1);
            for (int i = 0; i < numbers.Count; i++)
                Assert.Contains($"] {numbers[i]} | {halves[2 * i]} | {halves[2 * i + 1]}", screen);
        }

        [Fact]
        public void HiddenTextsGetNoTile()
        {
            Start();
            var hidden = Vars.DicListMotonEnglish[Vars.ListMotonEnglish[0]][1];
            SharedPrefrence.SetHiddenMoton(new List<string> { hidden });
            App.Restart();

            var screen = Tap("icon_" + Vars.ListMotonEnglish[0] + ".png");

            Assert.DoesNotContain("icon_" + hidden + ".png", screen);
            Assert.DoesNotContain(hidden, Vars.ListQaseadEnglish);
        }

        [Fact]
        public void FavouritesGroupUnderATextShowsTheSavedFavouritesAsTiles()
        {
            Start();
            // "unknown" names no text, and "tohfa" is also hidden. The favourites page must drop
            // the unknown name yet still show tohfa.
            SharedPrefrence.SetFavoriteMoton(new List<string> { "jasaryia", "unknown", "tohfa" });
            SharedPrefrence.SetHiddenMoton(new List<string> { "tohfa" });
            App.Restart();
            App.Run("menu");
            Tap("المتون المفضلة");
            // tohfa's Arabic title sits at the same index in ListQaseadArabicAll as its English
            // name in ListQaseadEnglishAll.
            string tohfa = Vars.ListQaseadArabicAll[Vars.ListQaseadEnglishAll.IndexOf("tohfa")];
            Assert.StartsWith("== " + tohfa + " ==", Tap(tohfa));

            var screen = App.Run("back");

            Assert.StartsWith("== المتون المفضلة ==", screen);
            Assert.Contains("[1] image button: icon_jasaryia.png", screen);
            Assert.Contains("[2] image button: icon_tohfa.png", screen);
            Assert.Equal(new List<string> { "jasaryia", "tohfa" }, Vars.ListQaseadEnglish);
            Assert.Equal(new List<int> { 109, 61 }, Vars.ListLength);
        }

        [Fact]
        public void NextAndPreviousGoToTheNeighbouringSectionsAndWrap()
        {
            OpenFirstTextSections();
            var titles = Vars.fileReader.DicTitles.Keys.ToList();
            Tap(titles[0]);

            // From the first section, next goes to the second and previous comes back. Previous
            // from the first wraps to the last, and next from the last wraps to the first.
            Assert.StartsWith("== " + titles[1] + " ==", Tap("toolbar: التالي"));
            Assert.StartsWith("== " + titles[0] + " ==", Tap("toolbar: السابق"));
            Assert.StartsWith("== " + titles.Last() + " ==", Tap("toolbar: السابق"));
            Assert.StartsWith("== " + titles[0] + " ==", Tap("toolbar: التالي"));
        }

        [Fact]
        public void ASearchHitOpensItsVerseSelected()
        {
            OpenFirstTextSections();
            var section = Vars.fileReader.DicTitles.Keys.Last();
            var verse = Vars.fileReader.DicTitlesCount[section].Last();
            // FormatStringAccents is applied before splitting, so the typed word is the first word
            // of the last verse half in that formatted form.
            var word = Functions.FormatStringAccents(Vars.fileReader.DicTitles[section].Last()).Split(' ')[0];

            Tap("toolbar: بحث");
            App.Run($"type {App.Number("entry:")} {word}");
            App.Run($"tap {App.Number("button: بحث")}");
            // The hit is tapped by its verse number. The opened page's AbyatListView must then
            // have that verse as its selected item.
            var screen = Tap($"] {verse} | ");

            Assert.StartsWith("== " + section + " ==", screen);
            var selected = (Tags.AbyatTag)Current.FindByName<ListView>("AbyatListView").SelectedItem;
            Assert.Equal(verse, selected.NumAbyat);
        }

        [Fact]
        public void SinglePageSettingShowsAllTextsNowAndAtTheNextStart()
        {
            Start();
            App.Run("menu");
            Tap("الضبط");
            // App.Number finds the label's row, and +1 taps the control listed right after it.
            App.Run($"tap {App.Number("عرض في صفحة واحدة") + 1}");

            var screen = App.Run("back");

            Assert.StartsWith("== ميسّر المتون ==", screen);
            Assert.Contains("image button: icon_" + Vars.ListMotonEnglish.Select(c => Vars.DicListMotonEnglish[c]).Last().Last() + ".png", screen);
            // In single-page mode the loaded list is every category's texts joined in category
            // order. The restart checks that the mode is kept.
            Assert.Equal(Vars.ListMotonEnglish.SelectMany(c => Vars.DicListMotonEnglish[c]), Vars.ListQaseadEnglish);
            screen = App.Restart();
            Assert.StartsWith("== ميسّر المتون ==", screen);
            Assert.Contains("image button: icon_" + Vars.DicListMotonEnglish[Vars.ListMotonEnglish[0]][0] + ".png", screen);
        }

        [Fact]
        public void NightModeSwitchesOpenPagesAndIsKept()
        {
            Start();
            App.Run("menu");
            Tap("الضبط");
            var settings = Current;
            Assert.Equal(Color.White, settings.BackgroundColor);

            App.Run($"tap {App.Number("الوضع الليلي") + 1}");

            // The settings page that is already open changes colour at once.
            Assert.Equal(Color.Black, settings.BackgroundColor);
            Assert.Equal(Application.Theme.Dark, Application.AppTheme);
            var screen = App.Run("back");
            Assert.Contains(Vars.ListMotonArabic[0], screen);
            // In the dark theme the start page shows category names in place of the icon tiles.
            Assert.DoesNotContain("icon_" + Vars.ListMotonEnglish[0], screen);
            screen = App.Restart();
            Assert.Equal(Color.Black, (Color)App.App.Resources["BackgroundColor"]);
            Assert.Contains(Vars.ListMotonArabic[0], screen);
        }

        [Fact]
        public void SuggestionsRefusesAnEmptySuggestion()
        {
            Start();
            App.Run("menu");
            Tap("الضبط");
            var screen = Tap("الإقتراحات");
            Assert.StartsWith("== الإقتراحات ==", screen);

            screen = Tap("button: إرسال");

            Assert.Contains("-- alert: تحذير | أدخل نص الاقتراح", screen);
        }
    }
}
