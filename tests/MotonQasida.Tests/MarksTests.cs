/*
 * Drives the app from the start page to a section of تحفة الأطفال, saves a bookmark there and
 * restarts. It then checks that the bookmark is listed on the marks page and opens that same
 * section, and that the marks page then holds a single entry.
 */
using System.Linq;
using MotonQasida.GlobalVars;
using Xamarin.Forms;
using Xunit;

namespace MotonQasida.Tests
{
    public class MarksTests : AppTest
    {
        [Fact]
        public void ABookmarkSavedFromTheVersePageOpensThatSectionFromTheMarksPage()
        {
            Start();
            Tap("icon_Tajweed.png");
            Tap("icon_tohfa.png");
            Tap("باب النون الساكنة");
            Assert.Contains("-- alert:  | تمت إضافة العلامة المرجعية", Tap("toolbar: إضافة علامة"));
            App.Run("answer موافق");
            // The restart shows that the bookmark is persisted and not only held by the running
            // app.
            App.Restart();

            Assert.Contains("[2] 1\n[3] image keys.png\n[4] تحفة الأطفال - باب النون الساكنة", Tap("toolbar: العلامات"));
            var screen = Tap("تحفة الأطفال - باب النون الساكنة");

            Assert.StartsWith("== باب النون الساكنة ==", screen);
            Assert.Contains($"] 3 | {Vars.fileReader.DicTitles["باب النون الساكنة"][0]} | ", screen);
            App.Run("back");
            App.Run("back");
            // Shown again, the page holds one row and one separator row per bookmark.
            var marks = App.App.MainPage.Navigation.NavigationStack.Last();
            Assert.Equal(2, marks.FindByName<Grid>("mygridParentbutton").RowDefinitions.Count);
        }
    }
}
