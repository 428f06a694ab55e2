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

        private void btn_Update_App_Clicked(object sender, EventArgs e)
        {
        }

        private void btn_Update_Data_Clicked(object sender, EventArgs e)
        {
        }
    }
}
