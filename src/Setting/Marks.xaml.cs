/*
 * Builds a page listing saved marks in a grid, which is cleared and rebuilt each time the page
 * appears. Each mark becomes a row holding a full-width tappable box, a number, an image and the
 * mark text, followed by a one-unit divider row. Every view in a row carries the mark's key as its
 * BindingContext. A tap uses that key to highlight the row, load the matching category's lists
 * into the shared Vars, and push a title list page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using System.Threading.Tasks;

namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Marks : ContentPage
    {
        public Marks(string title)
        {
            InitializeComponent();
            Appearing += Marks_Appearing;
            Title = title;
        }

        private void Marks_Appearing(object sender1, EventArgs e)
        {
            // Clearing children and row definitions together keeps repeated appearances from
            // stacking duplicate rows under the old ones.
            mygridParentbutton.Children.Clear();
            mygridParentbutton.RowDefinitions.Clear();
            Device.BeginInvokeOnMainThread(async delegate
            {
                int x = 0;
                List<KeyValuePair<string, object>> Markslist = SharedPrefrence.GetListofMarks();
                if (Markslist.Count == 0)
                {
                    await PutStackLayout("لا يوجد علامات مضافة", "",0, x++, 3,0);
                    return;
                }
                // x counts grid rows and advances twice per mark, while idx is the number shown;
                // with two marks, rows are 0 for mark 1, 1 for its divider, 2 for mark 2 and 3 for
                // its divider, displayed as 1 and 2.
                int idx = 1;
                for (int i = 0; i < Markslist.Count; i++)
                {
                    string markText = Markslist[i].Value.ToString();
                    string ID = Markslist[i].Key;
                    await PutStackLayout(markText, ID, 0, x++, 1,  idx++);
                    await PutBox(0, x++,2);
                }

                Functions.SetFont(flexlay);
                Functions.SetFont(mygridParentbutton);
            });
        }

        private async Task PutStackLayout(string ArText, string EngText,int x, int y,int span,int idx)
        {
            Label mark_label = new Label() { Text = ArText, FontSize=20, TextColor = (Color)Application.Current.Resources["TextSecondaryColor"], VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start };
            mark_label.HorizontalOptions = LayoutOptions.Start;
            mark_label.VerticalOptions = LayoutOptions.Center;
            mark_label.FlowDirection = FlowDirection.RightToLeft;
            // Each view in the row gets the same key string, so the tap handler can read it from
            // whichever view was tapped and find the row's box by that same object.
            mark_label.BindingContext = EngText;

            Label inedx_label = new Label() { Text = idx.ToString(), FontSize = 25, WidthRequest = 40 };
            inedx_label.TextColor = (Color)Application.Current.Resources["TextSecondaryColor"];
            inedx_label.VerticalTextAlignment = TextAlignment.Center;
            inedx_label.HorizontalTextAlignment = TextAlignment.Center;
            inedx_label.HorizontalOptions = LayoutOptions.Center;
            inedx_label.VerticalOptions = LayoutOptions.Center;
            inedx_label.FlowDirection = FlowDirection.RightToLeft;
            inedx_label.BindingContext = EngText;

            Image key_index_image = new Image()
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Center,
            Source = ImageSource.FromResource("MotonQasida.Images.media." + Application.Current.Resources["keyspng"]),
                BindingContext=EngText,
            };

            BoxView rowBoxView = new BoxView() { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,BindingContext=EngText };


            // One recognizer is shared by all four views, so a tap anywhere on the row runs the
            // same handler.
            TapGestureRecognizer ScreenTabsTaped = new TapGestureRecognizer();
            ScreenTabsTaped.Tapped += LabelScreenTabs_Tapped;

            mark_label.GestureRecognizers.Add(ScreenTabsTaped);
            inedx_label.GestureRecognizers.Add(ScreenTabsTaped);
            key_index_image.GestureRecognizers.Add(ScreenTabsTaped);
            rowBoxView.GestureRecognizers.Add(ScreenTabsTaped);

            // Each call appends one Auto-height row, so y should equal the current row count; the
            // caller's x++ keeps the two in step.
            mygridParentbutton.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

   
            // The box is added first, so it lies beneath the other views in the row; the index
            // label and the image share column 0 and are both centred.
            mygridParentbutton.Children.Add(rowBoxView, 0, y);
            mygridParentbutton.Children.Add(inedx_label, 0, y);
            mygridParentbutton.Children.Add(key_index_image, 0, y);
            mygridParentbutton.Children.Add(mark_label, 1, y);
            Grid.SetColumnSpan(mark_label, span);
            Grid.SetColumnSpan(rowBoxView, 2);

        }

        private void LabelScreenTabs_Tapped(object sender, EventArgs e)
        {
            try
            {
                object EngText = ((View)sender).BindingContext;
                // The == here compares object references, so it matches the box whose
                // BindingContext is the same key object; divider boxes hold "" instead.
                Functions.ItemClickBackColor(mygridParentbutton.Children.OfType<View>().FirstOrDefault(iterator => iterator is BoxView && iterator.BindingContext == EngText), false);
                // Keys are split on '-'; for "a-b-c", splits[1] is "b", the English item searched
                // for, and splits[2] is "c", which is passed to the next page.
                string[] splits = EngText.ToString().Split('-');

                // If no category contains the item, Find returns a default pair with a null Key,
                // the dictionary lookups below throw, and the catch handles it.
                KeyValuePair<string, List<string>> category = GlobalVars.Vars.DicListMotonEnglish.ToList().Find(it => it.Value.FirstOrDefault(itval => itval == splits[1]) != null);

                Vars.ListQaseadEnglish = Vars.DicListMotonEnglish[category.Key];
                Vars.ListQaseadArabic = Vars.DicListMotonArabic[category.Key];
                Vars.ListLength = Vars.DicListMotonLength[category.Key];

                // The position in the English list selects the Arabic entry at the same index, so
                // both lists must stay aligned.
                int i = Vars.ListQaseadEnglish.IndexOf(splits[1]);
                Tags.MainIconsTag QasidMaintage = new Tags.MainIconsTag();
                QasidMaintage.ArabicStr = Vars.ListQaseadArabic[i]; 
                QasidMaintage.EnglishStr = Vars.ListQaseadEnglish[i];

                Application.Current.MainPage.Navigation.PushAsync(new Titles.TitleList(QasidMaintage, splits[2]));

            }
            catch (Exception ex)
            {
                // On any failure the message is only written to the console and no page is pushed.
                Console.WriteLine(ex.Message);

            }
        }

        /// <summary>
        /// The horizontal form adds its own fixed one-unit row and places a one-unit-high line at
        /// the bottom; the vertical form adds no row definition and spans existing rows instead.
        /// </summary>
        private async Task PutBox(int x,int y,int span, bool vertical = false)
        {
            BoxView boxView = new BoxView();
            boxView.BackgroundColor = Color.Black;

            boxView.BindingContext = "";

            if (vertical)
            {
                boxView.HorizontalOptions = LayoutOptions.End;
                boxView.VerticalOptions = LayoutOptions.FillAndExpand;
                boxView.WidthRequest = 1;


                mygridParentbutton.Children.Add(boxView, x, y);
                Grid.SetRowSpan(boxView, span);
            }
            else
            {
                boxView.HorizontalOptions = LayoutOptions.FillAndExpand;
                boxView.VerticalOptions = LayoutOptions.End;
                boxView.HeightRequest = 1;

                mygridParentbutton.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1) });

                mygridParentbutton.Children.Add(boxView, x, y);
                Grid.SetColumnSpan(boxView, span);
            }
        }
    }
}
