/*
 * These tests cover reading from the data folder under Vars.MP3Path. FileReader turns a downloaded
 * text into sections and numbered verses and picks a reciter for it. StorageDataLoader reads the
 * catalogue files, and a restart shows what it loaded. When one of those files is missing or a
 * value does not parse, the loader returns false and the built-in catalogue stays, with Tajweed as
 * its first category.
 */
using System.Collections.Generic;
using System.IO;
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using Xunit;

namespace MotonQasida.Tests
{
    public class ManageTests : AppTest
    {
        [Fact]
        public void FileReaderPrefersTheDownloadedTextAndNumbersVersesThroughIt()
        {
            Start();
            string folder = Path.Combine(Vars.MP3Path, Vars.TextFileName);
            Directory.CreateDirectory(folder);
            // A line starting with # opens a section, with or without a space after the #, and
            // both \n and \r\n endings work. Two lines make one verse and blank lines are skipped.
            // So the four lines of the first section are verses 1 and 2, and numbering carries on
            // into the next section at 3.
            File.WriteAllText(Path.Combine(folder, "tohfa.txt"), "# الأول\nأ1\nأ2\n\nأ3\nأ4\n#الثاني\r\nب1\r\nب2\r\n");

            var reader = new FileReader("tohfa");

            Assert.Equal(new[] { "الأول", "الثاني" }, reader.DicTitles.Keys);
            Assert.Equal(new List<string> { "أ1", "أ2", "أ3", "أ4" }, reader.DicTitles["الأول"]);
            Assert.Equal(new List<int> { 1, 2 }, reader.DicTitlesCount["الأول"]);
            Assert.Equal(new List<int> { 3 }, reader.DicTitlesCount["الثاني"]);
            // The constructor also sets itself as Vars.fileReader and, with no saved choice, takes
            // the first reciter listed for the text in DicQaseadReaderIndex.
            Assert.Same(reader, Vars.fileReader);
            Assert.Equal(Vars.DicQaseadReaderIndex["tohfa"][0], reader.Reader);
        }

        [Fact]
        public void FileReaderTakesTheSavedReciter()
        {
            Start();
            // The reciter is saved for jasaryia only, so tohfa keeps its default, Ayman.
            SharedPrefrence.SetReaderString("Saad", "jasaryia");

            Assert.Equal("Saad", new FileReader("jasaryia").Reader);
            Assert.Equal("Ayman", new FileReader("tohfa").Reader);
        }

        // Writes the catalogue files into the data folder, one per name the update fetches.
        void WriteCatalogue(string lengths)
        {
            string folder = Path.Combine(Vars.MP3Path, Vars.DataFileName);
            Directory.CreateDirectory(folder);
            // Each file holds one entry per line. A Dic file maps a key, before the colon, to
            // comma-separated values, and an empty value such as adab's gives a list of one empty
            // string. The lengths argument has the same form, for example "Hikma:4\nAdab:3,2".
            var files = new Dictionary<string, string>
            {
                ["ListMotonArabic"] = "متون الحكمة\nمتون الأدب",
                ["ListMotonEnglish"] = "Hikma\nAdab",
                ["ListQariArabic"] = "خالد",
                ["ListQariEnglish"] = "Khaled",
                ["ListQaseadArabic"] = "نظم الحكمة\nنظم الأدب\nنظم السفر",
                ["ListQaseadEnglish"] = "hikma\nadab\nsafar",
                ["DicListMotonArabic"] = "Hikma:نظم الحكمة\nAdab:نظم الأدب,نظم السفر",
                ["DicListMotonEnglish"] = "Hikma:hikma\nAdab:adab,safar",
                ["DicQaseadReaderIndex"] = "hikma:Khaled\nadab:\nsafar:Khaled\nAll:Khaled",
                ["DicListMotonLength"] = lengths,
                ["DicQaseadReaderIndexN"] = "hikma:true\nadab:false\nsafar:false",
            };
            foreach (var kv in files)
                File.WriteAllText(Path.Combine(folder, kv.Key), kv.Value + "\n");
        }

        [Fact]
        public void CatalogueInTheDataFolderShowsAfterARestart()
        {
            Start();
            WriteCatalogue("Hikma:4\nAdab:3,2");

            // Restart builds the pages anew, so the catalogue written above is read at start-up.
            var screen = App.Restart();

            Assert.Contains("image button: icon_Hikma.png", screen);
            Assert.Contains("image button: icon_Adab.png", screen);
            Assert.DoesNotContain("icon_Tajweed.png", screen);
            Assert.Equal(new List<string> { "adab", "safar" }, Vars.DicListMotonEnglish["Adab"]);
            Assert.Equal(new List<int> { 3, 2 }, Vars.DicListMotonLength["Adab"]);
            Assert.Equal(new List<bool> { true }, Vars.DicQaseadReaderIndexN["hikma"]);
            Assert.Equal(new List<string> { "" }, Vars.DicQaseadReaderIndex["adab"]);
            // Once the loaded catalogue is in use, ListQaseadEnglishAll is the very same list
            // object as ListQaseadEnglish.
            Assert.Same(Vars.ListQaseadEnglish, Vars.ListQaseadEnglishAll);
            screen = App.Run("menu");
            Assert.Contains("متون الحكمة", screen);
            Assert.DoesNotContain("متون التّجويد", screen);
        }

        [Fact]
        public void CatalogueIsKeptWhenADataFileIsMissingOrDoesNotFit()
        {
            Start();
            // The length "three" does not parse as a number, so LoadData fails and nothing is
            // replaced.
            WriteCatalogue("Hikma:4\nAdab:three,2");

            Assert.False(new StorageDataLoader().LoadData());
            Assert.Equal("Tajweed", Vars.ListMotonEnglish[0]);

            WriteCatalogue("Hikma:4\nAdab:3,2");
            // This time every value parses but one file is gone, and the load must fail the same
            // way.
            File.Delete(Path.Combine(Vars.MP3Path, Vars.DataFileName, "DicQaseadReaderIndexN"));

            Assert.False(new StorageDataLoader().LoadData());
            Assert.Equal("Tajweed", Vars.ListMotonEnglish[0]);
        }
    }
}
