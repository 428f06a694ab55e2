using System;
using System.IO;
using System.Threading.Tasks;
using MotonQasida.GlobalVars;
using MotonQasida.Host;
using MotonQasida.Manage;
using MotonQasida.Server;
using Xunit;

namespace MotonQasida.Tests
{
    // The content update, recitation downloads and posted records, against the server stand-in
    // serving a copy of its sample content.
    public class ServerTests : AppTest, IDisposable
    {
        readonly string content;

        public ServerTests()
        {
            content = Path.Combine(DataDir, "content");
            // Relative paths are kept so the copy has the sample's layout, which the tests address
            // as MotonData/TextFiles and Qasaed.
            foreach (string file in Directory.GetFiles(QasidaServer.DefaultContentFolder, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(content, Path.GetRelativePath(QasidaServer.DefaultContentFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            // No notification, so its panel does not come over the pages these tests use.
            File.WriteAllText(Path.Combine(content, QasidaServer.NotificationFile), "title:\nmessage:\ncode:0\nsend:0");
        }

        public new void Dispose()
        {
            App?.Server?.Dispose();
            base.Dispose();
        }

        string StartWithServer()
        {
            App = AppHost.Start(DataDir, content);
            // The 2 s wait gives the first-start update time to end before the screen is returned.
            return App.Run("wait 2");
        }

        // First start: the update, its alert dismissed (the start page shows the new catalogue), then
        // the settings page.
        string OpenSettingsAfterUpdate()
        {
            Assert.Contains("-- alert: تم تحديث التطبيق", StartWithServer());
            Assert.Contains("image button: icon_Wasaya.png", App.Run("answer إغلاق"));
            App.Run("menu");
            return Tap("الضبط");
        }

        [Fact]
        public void FirstStartUpdatesByItselfAndShowsTheServersCatalogue()
        {
            var screen = StartWithServer();

            Assert.Contains("-- alert: تم تحديث التطبيق | هل تود الإطّلاع على التحديثات؟", screen);
            // The updated version becomes 1, and the category list is replaced by the server's
            // three. Icons and text files are written under MP3Path.
            Assert.Equal(1, SharedPrefrence.getUpdatedVersion());
            Assert.Equal(new[] { "Wasaya", "Adab", "Wasf" }, Vars.ListMotonEnglish);
            Assert.True(File.Exists(Vars.MP3Path + "MotonIcons/icon_nasiha.png"));
            Assert.True(File.Exists(Vars.MP3Path + "MotonTextFiles/LastUpdate.txt"));
            // Accepting the alert shows the changes, which name content update 1. Back then shows
            // the server's tiles and no icon_Tajweed.
            Assert.Contains("تحديث المحتوى 1", App.Run("answer موافق"));
            screen = App.Run("back");
            Assert.Contains("image button: icon_Wasaya.png", screen);
            Assert.DoesNotContain("icon_Tajweed.png", screen);
        }

        [Fact]
        public void SettingsRowUpdatesOnlyWhenTheServersVersionIsRaised()
        {
            OpenSettingsAfterUpdate();
            // At the same served version, the settings row only reports that there is no update.
            Assert.Contains("-- alert:  | لا يوجد تحديث للتطبيق", Tap("تحديث التطبيق"));
            App.Run("answer موافق");

            // Raising the served version to 2 and delaying each file by 100 ms keeps the update
            // running long enough for its overlay to be seen after 0.3 s.
            File.WriteAllText(Path.Combine(content, QasidaServer.VersionFile), "2");
            App.Server.FileDelayMs = 100;
            Tap("تحديث التطبيق");
            var screen = App.Run("wait 0.3");
            // The update ends on a background task; the overlay is hidden on the UI thread.
            var overlay = Vars.ItemDownloadView.ProgressBarView;
            bool offUiThread = false;
            // The handler is hooked while the overlay is showing, so it sees the hiding. Through
            // |= it records whether IsVisible ever changed off the UI thread.
            overlay.PropertyChanged += (s, e) => offUiThread |= e.PropertyName == "IsVisible" && Xamarin.Forms.Device.IsInvokeRequired;

            Assert.Contains("جاري تحديث التطبيق", screen);
            Assert.Contains("button: اخفاء", screen);
            Assert.Contains("-- alert: تم تحديث التطبيق", App.Run("wait 8"));
            Assert.Equal(2, SharedPrefrence.getUpdatedVersion());
            Assert.False(overlay.IsVisible || offUiThread);
        }

        [Fact]
        public void AFailedFileEndsTheUpdateAndLetsItRunAgain()
        {
            // Moving one text file out of the content makes the update fail. The update must end
            // without its alert, clear UpdateRunning and keep version 0, so that once the file is
            // back the settings row can update to 1.
            File.Move(Path.Combine(content, "MotonData/TextFiles/rabee.txt"), Path.Combine(DataDir, "rabee.txt"));

            StartWithServer();
            var screen = App.Run("wait 4");

            Assert.DoesNotContain("تم تحديث التطبيق", screen);
            Assert.False(Vars.UpdateRunning);
            Assert.Equal(0, SharedPrefrence.getUpdatedVersion());
            File.Move(Path.Combine(DataDir, "rabee.txt"), Path.Combine(content, "MotonData/TextFiles/rabee.txt"));
            App.Run("menu");
            Tap("الضبط");
            Tap("تحديث التطبيق");
            Assert.Contains("-- alert: تم تحديث التطبيق", App.Run("wait 1"));
            Assert.Equal(1, SharedPrefrence.getUpdatedVersion());
        }

        [Theory]
        [InlineData(0, "خالد المنصور", "Khaled/nasiha/1.mp3", "Khaled/nasiha/4.mp3")]
        [InlineData(1, "يوسف الحربي", "Yousef/nasiha.mp3", "Yousef/Duration/nasiha.txt")]
        public void DownloadsARecitationOfEachSystemAndManagesIt(int reciter, string name, string first, string last)
        {
            OpenSettingsAfterUpdate();
            Tap("تنزيل الملفات الصوتية");
            // Pickers are found by their label text. Text 0 is منظومة النصيحة, and the reciter
            // index chooses Khaled (0) or Yousef (1), whose expected first and last files differ.
            App.Run("pick " + App.Number("picker: - of (0 منظومة النصيحة") + " 0");
            App.Run("pick " + App.Number("picker: - of (0 خالد المنصور") + " " + reciter);
            Assert.Contains("سيتم تنزيل (منظومة النصيحة للقارئ " + name + ")", Tap("button: تنزيل الملفات"));
            App.Run("answer موافق");

            Assert.Contains("-- alert:  | تم بحمد الله تنزيل الملفات", App.Run("wait 1"));
            foreach (string file in new[] { first, last })
                Assert.Equal(File.ReadAllBytes(Path.Combine(content, "Qasaed", file)), File.ReadAllBytes(Vars.MP3Path + file));

            App.Run("answer موافق");
            // A folder of no known reciter is left out of the list.
            Directory.CreateDirectory(Vars.MP3Path + "Other");
            File.WriteAllText(Vars.MP3Path + "Other/nasiha.mp3", "x");
            var screen = Tap("toolbar: ملفاتي");
            // The my-files list shows the reciter and text of the download. Tapping that row warns
            // first and then deletes the files.
            Assert.Contains(name + " | منظومة النصيحة | 0.", screen);
            Assert.Contains("تحذير قبل الحذف", Tap(name + " | منظومة النصيحة"));
            Assert.Contains("تم الحذف بنجاح", App.Run("answer موافق"));
            Assert.False(File.Exists(Vars.MP3Path + first));
        }

        [Fact]
        public void DownloadOfAnotherTextKeepsTheOpenedTextsReciter()
        {
            StartWithServer();
            App.Run("answer إغلاق");
            Tap("icon_Wasaya.png");
            Tap("icon_nasiha.png");
            Tap("باب الصبر");
            Tap("button: تشغيل");
            App.Run("answer تنزيل");
            // Downloads text 0 and then text 1, each by its first reciter. The later download must
            // not change the reciter of the text opened before.
            foreach (int text in new[] { 0, 1 })
            {
                // The text's picker, then the reciter's (after the text's check box): its first reciter.
                App.Run("pick " + App.Number("picker: ") + " " + text);
                App.Run("pick " + (App.Number("picker: ") + 2) + " 0");
                Tap("button: تنزيل الملفات");
                App.Run("answer موافق");
                Assert.Contains("تم بحمد الله تنزيل الملفات", App.Run("wait 1"));
                App.Run("answer موافق");
            }
            App.Run("back");

            Assert.Contains("* plays Khaled/nasiha/1.mp3", Tap("button: تشغيل"));
            // Back on nasiha's section, play uses Khaled's files, and fileReader.Reader is still
            // Khaled.
            Assert.Equal("Khaled", Vars.fileReader.Reader);
        }

        [Fact]
        public void SuggestionReachesTheServersRecord()
        {
            OpenSettingsAfterUpdate();
            Tap("الإقتراحات");
            App.Run("type " + App.Number("entry:") + " أقترح إضافة متن جديد");

            Assert.Contains("تم إرسال الاقتراح", Tap("button: إرسال"));
            string record = File.ReadAllText(App.Server.RecordsFile("InsertSuggestion"));
            Assert.Contains("SuggestionString: أقترح إضافة متن جديد", record);
        }

        [Fact]
        public void ErrorReportReachesTheServerWithTheDeviceId()
        {
            StartWithServer();

            Assert.Equal("ok", Task.Run(() => Functions.SendPostServerAsync("NullReferenceException at X")).Result);
            string record = File.ReadAllText(App.Server.RecordsFile("InsertMotonApp"));
            Assert.Contains("ExceptionStr: NullReferenceException at X", record);
            // The report must carry the device id that the app keeps in the data folder.
            Assert.Contains("DeviceId: " + File.ReadAllText(Path.Combine(DataDir, "device-id")).Trim(), record);
        }
    }
}
