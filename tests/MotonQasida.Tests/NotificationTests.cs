using System.IO;
using MotonQasida.Host;
using MotonQasida.Manage;
using MotonQasida.Server;
using Xunit;

namespace MotonQasida.Tests
{
    // The server's notification at the app's start, against the server stand-in serving a content
    // folder of the test's own (content version 0: no update runs).
    public class NotificationTests : AppTest, System.IDisposable
    {
        readonly string content;

        public NotificationTests()
        {
            content = Directory.CreateDirectory(Path.Combine(DataDir, "content")).FullName;
            File.WriteAllText(Path.Combine(content, QasidaServer.VersionFile), "0");
        }

        /// <summary>
        /// Hides the base Dispose so that the server this test started is disposed before the base
        /// cleanup runs.
        /// </summary>
        public new void Dispose()
        {
            App?.Server?.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// The notification file holds key:value lines; send 0 means the server asks that the
        /// notification not be shown.
        /// </summary>
        void ServerNotifies(int code, int send) => File.WriteAllText(Path.Combine(content, QasidaServer.NotificationFile),
            $"title:جديد\nmessage:رسالة {code}\ncode:{code}\nsend:{send}\n");

        [Fact]
        public void ANewerCodeIsSentOnceAndOpensItsPanel()
        {
            ServerNotifies(2, 1);
            Assert.Contains("* notification [جديد]: رسالة 2", (App = AppHost.Start(DataDir, content)).Screen);
            // The notifications panel opens by itself after a wait.
            var screen = App.Run("wait 5");
            Assert.StartsWith("== الاشعارات ==", screen);
            Assert.Contains("رسالة 2", screen);
            Assert.Contains("* open link: market://details", Tap("button: تحديث التطبيق"));

            // A code already shown is not shown again after a restart; only a higher code (3) is.
            Assert.DoesNotContain("* notification", App.Restart() + App.Run("wait 1"));
            ServerNotifies(3, 1);
            Assert.Contains("* notification [جديد]: رسالة 3", App.Restart());
        }

        [Fact]
        public void ANewerCodeTheServerSaysNotToSendIsNotSent()
        {
            ServerNotifies(2, 0);
            App = AppHost.Start(DataDir, content);
            Assert.DoesNotContain("* notification", App.Run("wait 1"));
            // A notification the server holds back leaves the stored notification version at 0.
            Assert.Equal(0, SharedPrefrence.getNotificationVersion());
        }
    }
}
