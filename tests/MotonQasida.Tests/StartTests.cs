using System.Linq;
using MotonQasida.GlobalVars;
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
    }
}
