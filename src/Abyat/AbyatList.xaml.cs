using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using MotonQasida.Tags;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Abyat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbyatList : ContentPage
    {
        TitleTag CurrentTitle;

        /// <summary>
        /// The verses of one section of the opened text (Vars.fileReader). A search hit passes its
        /// verse, which is shown selected.
        /// </summary>
        public AbyatList(TitleTag titleTag, AbyatTag selected = null)
        {
            InitializeComponent();
            LoadAbyat(titleTag, selected);
            Appearing += AbyatList_Appearing;
            Disappearing += AbyatList_Disappearing;
        }

        /// <summary>
        /// Builds one row per verse: the section's half-verses are paired in order and numbered
        /// as the text numbers them (DicTitlesCount).
        /// </summary>
        private void LoadAbyat(TitleTag titleTag, AbyatTag selected = null)
        {
            CurrentTitle = titleTag;
            Title = titleTag.textTitle;
            var halves = Vars.fileReader.DicTitles[titleTag.textTitle];
            var numbers = Vars.fileReader.DicTitlesCount[titleTag.textTitle];
            string font = SharedPrefrence.getFont();

            ObservableCollection<AbyatTag> AbyatTagsList = new ObservableCollection<AbyatTag>();
            for (int i = 0; i < numbers.Count; i++)
            {
                AbyatTagsList.Add(new AbyatTag
                {
                    text1 = halves[2 * i],
                    text2 = 2 * i + 1 < halves.Count ? halves[2 * i + 1] : "",
                    NumAbyat = numbers[i],
                    tag = titleTag.textTitle,
                    fonttext = font
                });
            }
            AbyatListView.ItemsSource = AbyatTagsList;

            if (selected != null)
            {
                AbyatTag obj = AbyatTagsList.FirstOrDefault(it => it.NumAbyat == selected.NumAbyat);
                AbyatListView.SelectedItem = obj;
                if (obj != null)
                    AbyatListView.ScrollTo(obj, ScrollToPosition.Center, false);
            }
        }

        /// <summary>
        /// Only the page on screen answers TitleList: the subscription is made when it shows and
        /// dropped when it leaves. The callback is an instance method, so MessagingCenter's weak
        /// hold on it lasts as long as the page.
        /// </summary>
        private void AbyatList_Appearing(object sender, EventArgs e)
        {
            MessagingCenter.Unsubscribe<string, TitleTag>("AbyatList", "OpenPage");
            MessagingCenter.Subscribe<string, TitleTag>("AbyatList", "OpenPage", OpenPage);
        }

        private void AbyatList_Disappearing(object sender, EventArgs e)
        {
            MessagingCenter.Unsubscribe<string, TitleTag>("AbyatList", "OpenPage");
        }

        private void OpenPage(string sender, TitleTag titleTag)
        {
            LoadAbyat(titleTag);
        }

        /// <summary>
        /// TitleList finds the section before or after this one (wrapping at the ends) and sends
        /// it back on "OpenPage".
        /// </summary>
        private void Previous_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<string, TitleTag>("TitleList", "PreviousTitle", CurrentTitle);
        }

        private void Next_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<string, TitleTag>("TitleList", "NextTitle", CurrentTitle);
        }
    }
}
