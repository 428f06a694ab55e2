/*
 * Runs a side-drawer page whose list items and settings icon open other pages. Loading builds a
 * new ListViewModel, binds it to the page, and sets the header and settings images, picking the
 * "_Dark" settings image when the light/dark preference is on. CheckHidden simply repeats Loading.
 * Picking a list item closes the drawer and pushes the pages for that item.
 */
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using MotonQasida.Setting;
using MotonQasida.Tags;
using MotonQasida.Titles;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationDrawer : ContentPage
    {
        /// <summary>
        /// Shared by Loading and OnItemSelected, and replaced on every Loading call.
        /// </summary>
        ListViewModel listmodel;
        public NavigationDrawer()
        {
            InitializeComponent();
            Loading();
            listView.ItemSelected += OnItemSelected;
            var TapSetting = new TapGestureRecognizer();
            TapSetting.Tapped += TapSetting_Tapped;
            img_SettingF.GestureRecognizers.Add(TapSetting);

        }
        public void CheckHidden()
        {
            Loading();
        }
        public void Loading()
        {
            listmodel = new ListViewModel(this);
            BindingContext = listmodel;
            imageheader.Source = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.icons.app1024.png");
            imagesetting.Source = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.img_setting4" + (SharedPrefrence.getLightDarkMode() ? "_Dark" : "") + ".png");
        }

        private void TapSetting_Tapped(object sender, EventArgs e)
        {
            Functions.ImageClickBackColor(img_SettingF);
            // Parent is cast to MasterDetailPage so the drawer can be closed once the page is
            // pushed.
            Application.Current.MainPage.Navigation.PushAsync(new SettingPage());
            ((MasterDetailPage)Parent).IsPresented = false;
        }
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            var item = e.SelectedItem as MainIconsTag;
            if (item != null)
            {
                // The "Setting" row reuses the icon tap handler and passes null event args.
                if (item.EnglishStr == "Setting")
                {
                    TapSetting_Tapped(sender, null);
                }
                else
                {
                    // Ends at the index of the first group in SearchTagsList whose listMoton has
                    // an entry with the item's EnglishStr.
                    int currentIndex = 0;
                    for (; currentIndex < listmodel.SearchTagsList.Count; currentIndex++)
                    {
                        if (listmodel.SearchTagsList[currentIndex].listMoton.FirstOrDefault(it => it.EnglishStr == item.EnglishStr) != null)
                        {
                            break;
                        }
                    }
                    ((MasterDetailPage)Parent).IsPresented = false;
                    // With the preference off, the group page is pushed first, so going back from
                    // TitleList returns to that group.
                    if (!SharedPrefrence.getAllMotonInSingePage())
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new MainIcons(new AppStartTag() { ArabicStr = listmodel.SearchTagsList[currentIndex].ArabicStr, EnglishStr = listmodel.SearchTagsList[currentIndex].EnglishStr }, false));
                    }
                    Application.Current.MainPage.Navigation.PushAsync(new TitleList(item, ""));

                }
                // Clearing the selection lets the same row be picked again. The ItemSelected event
                // this raises carries null, which the check above ignores.
                listView.SelectedItem = null;
            }
        }
    }
}
