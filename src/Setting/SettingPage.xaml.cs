/*
 * Builds a settings menu at runtime inside the grid mygridParentbutton and routes taps on its
 * rows. Each DataSet entry becomes a row holding an icon, a label whose BindingContext carries the
 * entry's key, and, for the dark-mode and single-page keys, a switch; a one-unit separator row
 * follows each entry. A tap reads the key back from the label and then pushes a page, flips the
 * row's switch, shares text, opens a store page or checks for an update. Switch changes save
 * preferences and set Vars.ReloadView. Some choices set ScreenMinimizeClicked, which makes leaving
 * the page call Functions.GoSpecificPage.
 */
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        /// <summary>
        /// Set when the user opens the screen-customization page or changes the single-page
        /// setting. SettingPage_Disappearing reads it to decide whether to jump to a specific page.
        /// </summary>
        private bool ScreenMinimizeClicked;
        /// <summary>
        /// Menu entries in display order: Item1 is the visible text and Item2 is the key that picks
        /// the icon resource and the tap action. The update text is built once, from
        /// SharedPrefrence.getUpdatedVersion() plus ".0". The store entry's key is "Google Play" on
        /// Android and "App Store" elsewhere, and the tap handler passes that choice to
        /// Functions.OpenStorePage.
        /// </summary>
        List<System.Tuple<string, string>> DataSet = new List<System.Tuple<string, string>>()
        {

            new System.Tuple<string, string> ( "تنزيل الملفات الصوتية", "DownLoadVoice" ),
            new System.Tuple<string, string> ( "إدارة الملفات الصوتية", "ManageVoices" ),
            new System.Tuple<string, string> ( "تخصيص الشاشة", "MinMainScreen" ),
            new System.Tuple<string, string> ( "الوضع الليلي", "DarkLightMode" ),
            new System.Tuple<string, string> ( "عرض في صفحة واحدة", "SinglePage" ),
            new System.Tuple<string, string> ( "الإقتراحات", "Suggestions" ),
            new System.Tuple<string, string> ( "آخر التحديثات", "LastVersionUpdate" ),
            new System.Tuple<string, string> ( "العلامات المرجعية", "Marks" ),
            new System.Tuple<string, string> ( "تحديث التطبيق V" + SharedPrefrence.getUpdatedVersion()+".0", "Update" ),
            new System.Tuple<string, string> ( "تحديث من " + (Device.RuntimePlatform == "Android" ? "Google Play" : "App Store"), Device.RuntimePlatform == "Android" ?  "Google Play" : "App Store" ),
            new System.Tuple<string, string> ( "مشاركة التطبيق", "ShareApp" ),
            new System.Tuple<string, string> ( "حول التطبيق", "AboutApp" ),
        };

        public SettingPage()
        {
            InitializeComponent();
            Title = "الضبط";

            // Leaving the page hides the update progress bar and may trigger the specific-page
            // jump.
            Disappearing += SettingPage_Disappearing;

            // put all buttons async
            Device.BeginInvokeOnMainThread(() =>
            {
                // LoadDataAsync contains no await, so each call runs to completion in place and
                // rows are added in DataSet order. That order matters because each row's grid
                // position is taken from the current child count.
                DataSet.ForEach( async it => await LoadDataAsync(it));
            });
        }

        // user is closing this screen
        private void SettingPage_Disappearing(object sender, EventArgs e)
        {
            // Takes down the progress bar that the Update entry may have shown, before any
            // navigation below.
            ConfigFilesDownloader.HideProgressBar();
            // go to specific page, only if user tap to open the app with specific screen
            if (ScreenMinimizeClicked && Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1] == this)
            {
                // The jump happens only if a flagging choice was made and this page is still the
                // last entry of the navigation stack when Disappearing fires.
                Functions.GoSpecificPage();
            }
        }

        /// <summary>
        /// Adds one menu row and then its separator, and both use the grid's child count as their
        /// row index. With an empty grid, the first entry puts its row at 0 and its separator at 1,
        /// the second at 2 and 3, and so on. This matches the two RowDefinitions added per entry.
        /// </summary>
        private async Task LoadDataAsync(System.Tuple<string, string> tuple)
        {
            // put the buttons
            PutButton(tuple.Item1, tuple.Item2, 0, mygridParentbutton.Children.Count, 1);
            PutBox(0, mygridParentbutton.Children.Count, 1, false);
        }

        /// <summary>
        /// Builds one right-to-left row: child 0 is the icon, child 1 the label, and child 2 a
        /// switch for the two toggle keys. Both handlers index the children by these positions, so
        /// reordering them breaks tapping and restyling.
        /// </summary>
        private void PutButton(string ButtonText, string ScreenToOpen, int x, int y, int span)
        {
            StackLayout mystack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FlowDirection = FlowDirection.RightToLeft
            };
            // The icon resource name is the key plus "_Dark" in dark mode; for example, key Marks
            // in dark mode loads MotonQasida.Images.media.Marks_Dark.png.
            mystack.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 25, HeightRequest = 25,
                Source = ImageSource.FromResource("MotonQasida.Images.media." + ScreenToOpen + (SharedPrefrence.getLightDarkMode() ? "_Dark" : "") + ".png")
            });
            // The key is kept in the label's BindingContext, and both handlers read it back from
            // here with ToString().
            mystack.Children.Add(new Label
            {
                Text = ButtonText,
                TextColor = (Color)Application.Current.Resources["TextSecondaryColor"],
                Margin = 5,
                FontSize = 25,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                BindingContext = ScreenToOpen
            });
            // The recognizer sits on the whole row, so a tap anywhere in it reaches
            // LabelScreenTabs_TappedAsync with the StackLayout as sender.
            TapGestureRecognizer tapImg = new TapGestureRecognizer();
            tapImg.Tapped += LabelScreenTabs_TappedAsync;
            mystack.GestureRecognizers.Add(tapImg);
            if (ScreenToOpen.Contains("Dark") || ScreenToOpen.Contains("Single"))
            {
                // IsToggled is set from the stored preference before Toggled is subscribed.
                // Building the row therefore does not run Stch_Toggled and write the preference
                // back.
                Switch stch = new Switch
                {
                    IsToggled = ScreenToOpen.Contains("Dark") ? SharedPrefrence.getLightDarkMode() : SharedPrefrence.getAllMotonInSingePage(),
                    IsVisible = ScreenToOpen.Contains("Dark") || ScreenToOpen.Contains("Single"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    BindingContext = ScreenToOpen
                };
                stch.Toggled += Stch_Toggled;
                mystack.Children.Add(stch);
            }

            // Button rows share the remaining height equally through star sizing, unlike the fixed
            // one-unit separator rows.
            mygridParentbutton.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
            mygridParentbutton.Children.Add(mystack, x, y);
            Grid.SetColumnSpan(mystack, span);
        }


        /// <summary>
        /// Handles both switches, and either change sets Vars.ReloadView. The single-page switch
        /// only stores its state and sets ScreenMinimizeClicked. The dark-mode switch stores the
        /// mode, calls Functions.SetTheme and then restyles every existing row in place.
        /// </summary>
        private void Stch_Toggled(object sender, ToggledEventArgs e)
        {
            Vars.ReloadView = true;
            Switch stch = (Switch)sender;
            if (stch.BindingContext == "SinglePage")
            {
                ScreenMinimizeClicked = true;
                SharedPrefrence.SetAllMotonInSingePage(stch.IsToggled);
                return;
            }
            // تغيير الثيم
            SharedPrefrence.SetLightDarkMode(stch.IsToggled);
            Functions.SetTheme();
            // تغيير لون الأنصار والأزرار
            try
            {
                // Only StackLayout children are rows, so separator BoxViews are skipped. Any
                // exception in this pass is swallowed by the empty catch below.
                for (int i = 0; i < mygridParentbutton.Children.Count; i++)
                {
                    if (mygridParentbutton.Children[i] is StackLayout)
                        for (int x = 0; x < ((StackLayout)mygridParentbutton.Children[i]).Children.Count; x++)
                        {
                            if (((StackLayout)mygridParentbutton.Children[i]).Children[x] is Label)
                            {
                                // The text color is re-read from the TextSecondaryColor resource.
                                // The icon just before the label, at position x - 1, is reloaded
                                // with or without the _Dark suffix.
                                Label lbl = ((Label)((StackLayout)mygridParentbutton.Children[i]).Children[x]);
                                string screenToOpen = lbl.BindingContext.ToString();
                                lbl.TextColor = (Color)Application.Current.Resources["TextSecondaryColor"];
                                ((Image)((StackLayout)mygridParentbutton.Children[i]).Children[x - 1]).Source = ImageSource.FromResource("MotonQasida.Images.media." + screenToOpen + (SharedPrefrence.getLightDarkMode() ? "_Dark" : "") + ".png");
                            }
                        }
                }
            }
            catch { }
        }

        /// <summary>
        /// Dispatches on the row key read from the label at child position 1. Each branch ends the
        /// handler, so at most one action runs per tap, and an unknown key gets only the highlight.
        /// </summary>
        private async void LabelScreenTabs_TappedAsync(object sender, EventArgs e)
        {
            StackLayout itemClick = (StackLayout)sender;
            Label lblClicked = (Label)itemClick.Children[1];
            string screenToOpen = lblClicked.BindingContext.ToString();

            // Toggle rows get no tap highlight; the switch itself shows the change.
            if (screenToOpen != "DarkLightMode" && screenToOpen != "SinglePage")
                Functions.ItemClickBackColor(itemClick, false);

            if (screenToOpen == "DownLoadVoice")
            {
                // Each pushed page receives the row's visible text; DownLoadPage also gets true.
                await Application.Current.MainPage.Navigation.PushAsync(new DownLoadPage(lblClicked.Text, true));
                return;
            }

            if (screenToOpen == "ManageVoices")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ManageVoices(lblClicked.Text));
                return;
            }

            if (screenToOpen == "MinMainScreen")
            {
                // Set before pushing, so the jump in SettingPage_Disappearing can run when this
                // page later disappears.
                ScreenMinimizeClicked = true;
                await Application.Current.MainPage.Navigation.PushAsync(new MinimizeMainScreen(lblClicked.Text));
                return;
            }
            if (screenToOpen == "Suggestions")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Suggestions(lblClicked.Text));
                return;
            }
            if (screenToOpen == "LastVersionUpdate")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new LastVersionUpdate(lblClicked.Text));
                return;
            }
            if (screenToOpen == "ShareApp")
            {
                // ShareText catches share failures itself.
                ShareText("تطبيق ميسر المتون" + Environment.NewLine + "على الأندرويد: " + Environment.NewLine + "https://play.google.com/store/apps/details?id=com.example.texts" + Environment.NewLine + "على الآيفون: " + Environment.NewLine + "https://apps.apple.com/app/id0000000000");
                return;
            }
            if (screenToOpen == "AboutApp")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new AboutApp(lblClicked.Text));
                return;
            }

            if (screenToOpen == "Google Play" || screenToOpen == "App Store")
            {
                // OpenStorePage gets true only for the App Store key.
                Functions.OpenStorePage(screenToOpen == "App Store");
                return;
            }
            if (screenToOpen == "Marks")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Marks(lblClicked.Text));
                return;
            }
            if (screenToOpen == "SinglePage" || screenToOpen == "DarkLightMode")
            {
                if (screenToOpen == "SinglePage")
                    ScreenMinimizeClicked = true;
                // Flipping the switch raises Toggled, so Stch_Toggled does the saving and theming;
                // this branch only changes the control.
                Switch mySwitch = (Switch)itemClick.Children[2];
                mySwitch.IsToggled = !mySwitch.IsToggled;
                return;
            }
            if (screenToOpen == "Update")
            {
                // While a download is already running, the tap just shows the progress bar again
                // instead of starting another check.
                if (Vars.UpdateRunning)
                {
                    ConfigFilesDownloader.ShowProgressBar(ProgressBarView, MyProgressBar, lbl_UpPerc, lbl_DownPerc, btn_Download);
                    return;
                }
                // CHECK IF NEED TO UPDATE
                ConfigFilesDownloader config = new ConfigFilesDownloader();
                // When an update is needed, the progress bar is shown and LoadAfterFinish is set
                // before the download starts at 0. Otherwise an alert says there is no update.
                if (await config.NeedUpdateAsync())
                {
                    // need update
                    ConfigFilesDownloader.ShowProgressBar(ProgressBarView, MyProgressBar, lbl_UpPerc, lbl_DownPerc, btn_Download);
                    config.LoadAfterFinish = true;
                    config.StartDownload(0);
                }
                else
                    await DisplayAlert("", "لا يوجد تحديث للتطبيق", "موافق");
                return;
            }
        }

        /// <summary>
        /// Shares a link through the Xamarin.Essentials share sheet, with the same title as
        /// ShareText.
        /// </summary>
        public async Task ShareUri(string uri)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = "مشاركة التطبيق"
            });
        }

        /// <summary>
        /// Shares plain text through the same share sheet; any exception from the request is
        /// swallowed by the empty catch.
        /// </summary>
        public async Task ShareText(string text)
        {
            try
            {
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = text,
                    Title = "مشاركة التطبيق"
                });
            }
            catch { }
        }

        /// <summary>
        /// Adds a one-unit separator row with a red BoxView at row y. In horizontal mode, the only
        /// one used here, it spans span columns with height 1, pinned to the row's bottom. In
        /// vertical mode it spans span rows with width 1 at the row's end.
        /// </summary>
        private void PutBox(int x, int y, int span, bool vertical)
        {
            BoxView box = new BoxView
            {
                BackgroundColor = Color.Red,
                BindingContext = ""
            };
            mygridParentbutton.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(1)
                });
            if (vertical)
            {
                box.HorizontalOptions = LayoutOptions.End;
                box.VerticalOptions = LayoutOptions.FillAndExpand;
                box.WidthRequest = 1;
                mygridParentbutton.Children.Add(box, x, y);
                Grid.SetRowSpan(box, span);
            }
            else
            {
                box.HorizontalOptions = LayoutOptions.FillAndExpand;
                box.VerticalOptions = LayoutOptions.End;
                box.HeightRequest = 1;
                mygridParentbutton.Children.Add(box, x, y);
                Grid.SetColumnSpan(box, span);
            }
        }

        /// <summary>
        /// Hides the progress bar view held in Vars.ItemDownloadView, then clears that reference.
        /// </summary>
        void btn_HideDownload_Clicked(System.Object sender, System.EventArgs e)
        {
            Vars.ItemDownloadView.ProgressBarView.IsVisible = false;
            Vars.ItemDownloadView.ProgressBarView = null;
        }

    }
}
