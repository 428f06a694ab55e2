using System.Collections.Generic;
using System.IO;
using System.Linq;
using MotonQasida.Manage;
using MotonQasida.Server;
using MotonQasida.GlobalVars;
using Xunit;

namespace MotonQasida.Tests
{
    // Recitation on the verse page, with the server stand-in's sample catalogue and audio copied
    // into the data folder: منظومة النصيحة (nasiha), sections باب الصبر (verses 1-2) and باب الصحبة
    // (3-4); Khaled recites it in the old system (1 s a verse), Yousef in the new (one 5 s file,
    // verses starting at 0, 1, 3 and 4 s).
    public class RecitationTests : AppTest
    {
        const string Old = "Khaled", New = "Yousef";

        // The verse page of a section of nasiha, recited by reader.
        string OpenSection(string reader, string section, bool withAudio = true)
        {
            Start();
            // The catalogue, texts and recitations in the layout the update leaves; not icons or the server's own files.
            string from = QasidaServer.DefaultContentFolder;
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string name = Path.GetRelativePath(from, file).Replace("MotonData/TextFiles", Vars.TextFileName);
                if (name.StartsWith("Qasaed/")) name = withAudio ? name.Substring(7) : null;
                if (name == null || name.Contains("images") || !name.Contains("/")) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Vars.MP3Path + name));
                File.Copy(file, Vars.MP3Path + name);
            }
            SharedPrefrence.SetReaderString(reader, "nasiha");
            App.Restart();
            Tap("icon_Wasaya.png");
            Tap("icon_nasiha.png");
            return Tap(section);
        }

        // Plays and returns what the player is given ("Khaled/nasiha/2.mp3 from 0 s"), until count
        // files have started.
        List<string> Plays(int count)
        {
            var plays = new List<string>();
            string output = Tap("button: تشغيل");
            for (int i = 0; i < 40 && plays.Count < count; i++)
            {
                plays.AddRange(output.Split('\n').Where(l => l.StartsWith("* plays ")).Select(l => l.Substring(8, l.IndexOf(" of ") - 8)));
                if (plays.Count < count) output = App.Run("wait 0.2");
            }
            return plays.Take(count).ToList();
        }

        // x and y fill in the range of mode 3; a y alone is the verse tapped before playing.
        [Theory]
        [InlineData(Old, 1, "باب الصبر", "", "2", "Khaled/nasiha/2.mp3 from 0 s", "Khaled/nasiha/2.mp3 from 0 s")]
        [InlineData(Old, 2, "باب الصحبة", "", "", "Khaled/nasiha/3.mp3 from 0 s", "Khaled/nasiha/4.mp3 from 0 s", "Khaled/nasiha/3.mp3 from 0 s")]
        [InlineData(Old, 3, "باب الصبر", "2", "3", "Khaled/nasiha/2.mp3 from 0 s", "Khaled/nasiha/3.mp3 from 0 s", "Khaled/nasiha/2.mp3 from 0 s")]
        [InlineData(New, 1, "باب الصبر", "", "2", "Yousef/nasiha.mp3 from 1 s", "Yousef/nasiha.mp3 from 1 s")]
        [InlineData(New, 2, "باب الصحبة", "", "", "Yousef/nasiha.mp3 from 3 s", "Yousef/nasiha.mp3 from 3 s")]
        [InlineData(New, 3, "باب الصبر", "2", "3", "Yousef/nasiha.mp3 from 1 s", "Yousef/nasiha.mp3 from 1 s")]
        public void EachRepeatModePlaysAgainWhatItNames(string reader, int mode, string section, string x, string y, params string[] expected)
        {
            OpenSection(reader, section);
            App.Run($"pick {App.Number("picker: بدون تكرار")} {mode}");
            if (x != "")
            {
                App.Run($"type {App.Number("entry:  ((x))")} {x}");
                App.Run($"type {App.Number("entry:  ((y))")} {y}");
            }
            else if (y != "")
                Tap($"] {y} | ");

            Assert.Equal(expected, Plays(expected.Length));
        }

        [Fact]
        public void OldSystemPlaysOnIntoTheNextSectionAndStopsAfterTheText()
        {
            OpenSection(Old, "باب الصبر");

            Assert.Equal(new[] { "Khaled/nasiha/1.mp3 from 0 s", "Khaled/nasiha/2.mp3 from 0 s", "Khaled/nasiha/3.mp3 from 0 s" }, Plays(3));
            Assert.Contains("== باب الصحبة ==", App.Screen);
            Assert.Matches("يُتلى البيت [34]", App.Screen);
            var screen = App.Run("wait 2.5");
            Assert.Contains("* stops Khaled/nasiha/4.mp3", screen);
            Assert.Contains("button: تشغيل", screen);
        }

        [Fact]
        public void NewSystemFileRunsOnIntoTheNextSection()
        {
            OpenSection(New, "باب الصبر");

            Assert.Equal(new[] { "Yousef/nasiha.mp3 from 0 s" }, Plays(1));
            string screen = "";
            for (int i = 0; i < 25 && !screen.Contains("== باب الصحبة =="); i++)
                screen = App.Run("wait 0.2");
            Assert.Matches("يُتلى البيت [34]", screen);
            Assert.DoesNotContain("* plays", screen);
        }

        [Fact]
        public void PauseResumeAndStopActAtOnce()
        {
            OpenSection(New, "باب الصبر");
            Plays(1);

            var screen = Tap("button: إيقاف مؤقت");
            Assert.Contains("* pauses Yousef/nasiha.mp3", screen);
            string verse = screen.Split('\n').First(l => l.StartsWith("يُتلى البيت"));
            screen = App.Run("wait 1.5");
            Assert.Contains(verse, screen);
            Assert.DoesNotContain("* plays", screen);
            Assert.Contains("button: متابعة", screen);
            Assert.Contains("* resumes Yousef/nasiha.mp3", Tap("button: متابعة"));
            // Stop is the button after play/pause ("إيقاف مؤقت" holds "إيقاف" too).
            screen = App.Run($"tap {App.Number("button: إيقاف مؤقت") + 1}");
            Assert.Contains("* stops Yousef/nasiha.mp3", screen);
            Assert.DoesNotContain("يُتلى", screen);
        }

        [Fact]
        public void AnUndownloadedRecitationOffersItsDownload()
        {
            OpenSection(New, "باب الصبر", withAudio: false);

            Assert.Contains("-- alert: تنبيه | تلاوة هذا المتن بصوت يوسف الحربي غير منزّلة", Tap("button: تشغيل"));
            var screen = App.Run("answer تنزيل");
            Assert.StartsWith("== تنزيل الملفات الصوتية ==", screen);
            Assert.Contains("picker: منظومة النصيحة of", screen);
            Assert.Contains("picker: يوسف الحربي of", screen);
        }
    }
}
