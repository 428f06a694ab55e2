using MotonQasida.GlobalVars;
using MotonQasida.Interfaces;
using MotonQasida.Manage;
using MotonQasida.Setting;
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

            // Startup always selects Light; nothing here ever chooses Dark.
            AppTheme = Theme.Light;
            Functions.SetTheme();

            // The catalogue an update stored is in place before the pages (the drawer) are built.
            new StorageDataLoader().LoadData();
            _qasedaENG = Functions.GoSpecificPage();
        }

        protected override void OnStart()
        {
            // Runs after the constructor, so _qasedaENG already holds the value GoSpecificPage
            // returned at startup.
            Functions.RunningUpdateAsync(_qasedaENG);
            // The server's notification, when it is new, comes back at its time and opens its panel.
            INotificationManager notificationManager = DependencyService.Get<INotificationManager>();
            notificationManager.NotificationReceived += (sender, e) => Device.BeginInvokeOnMainThread(() => MainPage.Navigation.PushAsync(new NotificationPanel((NotificationEventArgs)e)));
            notificationManager.Initialize();
            new ConfigFilesDownloader().NotificationAsync(notificationManager);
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
