using MotonQasida.GlobalVars;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida
{
    public partial class Application : Xamarin.Forms.Application
    {
        public static Theme AppTheme { get; set; }
        private string _qasedaENG = "";
        public Application()
        {
            InitializeComponent();

            var appTheme = Device.RuntimePlatform == "UWP" ? true : false;

            // Startup always selects Light; nothing here ever chooses Dark.
            AppTheme = Theme.Light;
            Functions.SetTheme();

            _qasedaENG = Functions.GoSpecificPage();
        }

        protected override void OnStart()
        {
            // Runs after the constructor, so _qasedaENG already holds the value GoSpecificPage
            // returned at startup.
            Functions.RunningUpdateAsync(_qasedaENG);
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        public enum Theme { Light, Dark }
    }
}
