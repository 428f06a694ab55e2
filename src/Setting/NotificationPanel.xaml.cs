using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MotonQasida.Manage;

namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPanel : ContentPage
    {
        public NotificationPanel(NotificationEventArgs NotifyArgs)
        {
            // Must run before touching lbl_Message, since the XAML-generated field is only
            // assigned by InitializeComponent.
            InitializeComponent();

            Title = "الاشعارات";

            // Dereferences NotifyArgs, so a null argument throws here.
            lbl_Message.Text = NotifyArgs.Message;
        }

        // Opens the store page, as the settings row "تحديث من Google Play" does.
        private void btn_Update_App_Clicked(object sender, EventArgs e)
        {
            GlobalVars.Functions.OpenStorePage(Device.RuntimePlatform != "Android");
        }

        // Runs the content update, as the settings row "تحديث التطبيق" does; this page has no
        // progress overlay, so the update's end alert is what shows it.
        private async void btn_Update_Data_Clicked(object sender, EventArgs e)
        {
            ConfigFilesDownloader config = new ConfigFilesDownloader();
            if (await config.NeedUpdateAsync())
            {
                config.LoadAfterFinish = true;
                config.StartDownload(0);
            }
            else
                await DisplayAlert("", "لا يوجد تحديث للتطبيق", "موافق");
        }
    }
}
