/*
 * Takes the user's suggestion text, refuses it when blank, otherwise posts it through Functions
 * and tells the user in Arabic whether it was sent.
 */
using MotonQasida.GlobalVars;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Suggestions : ContentPage
    {
        public Suggestions(string title)
        {
            InitializeComponent();
            Title = title;
        }

        /// <summary>
        /// An empty suggestion is refused; otherwise it is posted and the server's answer ("ok")
        /// decides what the user is told.
        /// </summary>
        private async void btn_Send_Clicked(object sender, EventArgs e)
        {
            // Whitespace-only text counts as empty, so no request is made.
            if (String.IsNullOrWhiteSpace(txt_Suggestion.Text))
            {
                await DisplayAlert("تحذير", "أدخل نص الاقتراح", "موافق");
                return;
            }
            string response = await Functions.SendSuggestionsPostServerAsync(txt_Suggestion.Text);
            // Only the exact reply "ok" clears the box; any other answer keeps the typed text for
            // another try.
            if (response == "ok")
            {
                txt_Suggestion.Text = "";
                await DisplayAlert("", "شكراً لك، تم إرسال الاقتراح", "موافق");
            }
            else
            {
                await DisplayAlert("", "تعذّر إرسال الاقتراح، حاول لاحقاً", "موافق");
            }
        }
    }
}
