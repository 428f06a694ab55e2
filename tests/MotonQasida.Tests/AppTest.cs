using System;
using System.IO;
using MotonQasida.Host;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MotonQasida.Tests
{
    // Each test starts the app on the phone stand-in with a fresh data folder.
    public abstract class AppTest : IDisposable
    {
        protected readonly string DataDir = Directory.CreateTempSubdirectory("moton-test-").FullName;
        protected AppHost App;

        protected string Start() => (App = AppHost.Start(DataDir)).Screen;

        // Taps the first usable thing whose line on the screen holds text.
        protected string Tap(string text)
        {
            int n = App.Number(text);
            Xunit.Assert.True(n > 0, $"'{text}' is not on the screen:\n{App.Screen}");
            return App.Run("tap " + n);
        }

        public void Dispose() => Directory.Delete(DataDir, true);
    }
}
