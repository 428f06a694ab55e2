/*
 * Shows the titles of one text as a numbered list and opens a verse page for the chosen title. The
 * constructor builds a FileReader from the entry's English string, discarding the instance, and
 * every later step reads titles and verse numbers from the shared Vars.fileReader. DicTitles maps
 * a title to its verse halves, stored in pairs, and DicTitlesCount maps the same title to its
 * verse numbers. MessagingCenter subscriptions let the verse page ask this page for the previous,
 * next or containing title, and this page answers by sending a TitleTag back to AbyatList. A
 * search popup matches the typed text against diacritic-free verse halves and shows the hits
 * grouped by title, with each match highlighted.
 */
using MotonQasida.GlobalVars;
using MotonQasida.Tags;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Titles
{
    public partial class TitleList : ContentPage
    {
        /// <summary>
        /// autoopen, when not blank, is a 1-based title number whose verse page is opened as soon
        /// as the list is built.
        /// </summary>
        public TitleList(MainIconsTag QaseadaData, string autoopen = "")
        {
            InitializeComponent();
            Title = QaseadaData.ArabicStr;
            new Manage.FileReader(QaseadaData.EnglishStr);

            // A constructor cannot await, so loading is queued on the main thread and the list
            // fills after the constructor returns.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadTitlesAsync(autoopen);
            });
        }

        /// <summary>
        /// Builds one TitleTag per DicTitles key, in the dictionary's enumeration order and
        /// numbered from 1. It then wires the tap handlers and the messages that let the verse page
        /// step between titles.
        /// </summary>
        private async Task LoadTitlesAsync(string autoopen = "")
        {
            ObservableCollection<TitleTag> TitleTagsList = new ObservableCollection<TitleTag>();


            int i = 1;
            foreach (var item in Vars.fileReader.DicTitles)
            {
                // The range text joins the first and last verse numbers recorded for the title.
                // For example, numbers [5, 6, 7] give من 5 إلى 7. An empty number list throws
                // ArgumentOutOfRangeException here.
                TitleTagsList.Add(new TitleTag
                {
                    Num = i.ToString(),
                    textTitle = item.Key,
                    textFromTo = "من " + Vars.fileReader.DicTitlesCount[item.Key][0]
                              + " إلى " + Vars.fileReader.DicTitlesCount[item.Key][Vars.fileReader.DicTitlesCount[item.Key].Count - 1],
                    Image = (string)Application.Current.Resources["keyspng"],
                });
                i++;
            }


            TitleListView.ItemsSource = TitleTagsList;
            // These handlers are attached once per page, since only the constructor calls this
            // method.
            TitleListView.ItemTapped += TitleListView_ItemTapped;
            SearchListView.ItemTapped += SearchListView_ItemTapped;
            // Each subscription is removed before it is added. Because the subscriber key is the
            // fixed string "TitleList", a newer TitleList replaces the handler of an earlier one
            // instead of stacking with it. Each closure captures this page's own TitleTagsList.
            MessagingCenter.Unsubscribe<string, TitleTag>("TitleList", "PreviousTitle");
            MessagingCenter.Subscribe<string, TitleTag>("TitleList", "PreviousTitle", (sender, arg) =>
            {
                arg = GetPreviousTitle(TitleTagsList, arg);
                MessagingCenter.Send<string, TitleTag>("AbyatList", "OpenPage", arg);
                // The tap handler is detached while SelectedItem changes, so that marking the
                // title cannot push another AbyatList.
                TitleListView.ItemTapped -= TitleListView_ItemTapped;
                TitleListView.SelectedItem = arg;
                TitleListView.ItemTapped += TitleListView_ItemTapped;

            });
            MessagingCenter.Unsubscribe<string, TitleTag>("TitleList", "NextTitle");
            MessagingCenter.Subscribe<string, TitleTag>("TitleList", "NextTitle", (sender, arg) =>
            {
                arg = GetNextTitle(TitleTagsList, arg);
                MessagingCenter.Send<string, TitleTag>("AbyatList", "OpenPage", arg);
                TitleListView.ItemTapped -= TitleListView_ItemTapped;
                TitleListView.SelectedItem = arg;
                TitleListView.ItemTapped += TitleListView_ItemTapped;

            });
            MessagingCenter.Unsubscribe<string, TitleTag>("TitleList", "MainTitle");
            MessagingCenter.Subscribe<string, TitleTag>("TitleList", "MainTitle", (sender, arg) =>
            {
                Console.WriteLine("***************************************");
                Console.WriteLine("TitleList &&  MainTitle");
                // This works like NextTitle, except that the verse page gets the next title under
                // the ToAbyat message instead of OpenPage.
                arg = GetNextTitle(TitleTagsList, arg);
                MessagingCenter.Send<string, TitleTag>("AbyatList", "ToAbyat", arg);
                TitleListView.ItemTapped -= TitleListView_ItemTapped;
                TitleListView.SelectedItem = arg;
                TitleListView.ItemTapped += TitleListView_ItemTapped;
            });
            MessagingCenter.Unsubscribe<string, int>("TitleList", "Start");
            // Maps a verse number to the title whose number list contains it. If no title contains
            // it, First throws and the catch falls back to the title holding verse 1. The result
            // is sent to the verse page as LoopFromTo.
            MessagingCenter.Subscribe<string, int>("TitleList", "Start", (sender, startidx) =>
            {
                string key = "";
                try
                {
                    key = Vars.fileReader.DicTitlesCount.Where(it => it.Value.Contains(startidx)).First().Key;
                }
                catch
                {
                    key = Vars.fileReader.DicTitlesCount.Where(it => it.Value.Contains(1)).First().Key;
                }
                TitleTag tag = TitleTagsList.Where(it => it.textTitle == key).First();
                if (tag == null)
                    tag = TitleTagsList[0];

                MessagingCenter.Send<string, TitleTag>("AbyatList", "LoopFromTo", tag);
                TitleListView.ItemTapped -= TitleListView_ItemTapped;
                TitleListView.SelectedItem = tag;
                TitleListView.ItemTapped += TitleListView_ItemTapped;
            });

            if (!String.IsNullOrWhiteSpace(autoopen))
            {
                try
                {
                    // autoopen is compared with the Num text, so "3" selects the third title. A
                    // value with no match leaves obj null, and that null is what AbyatList
                    // receives. Any exception thrown by the push is swallowed.
                    TitleTag obj = TitleTagsList.FirstOrDefault(it => it.Num == autoopen);
                    TitleListView.SelectedItem = obj;
                    Application.Current.MainPage.Navigation.PushAsync(new MotonQasida.Abyat.AbyatList(obj));

                }
                catch (Exception ex)
                {
                }

            }


        }


        /// <summary>
        /// Steps one title back and wraps from the first to the last: with 5 titles, index 0 gives
        /// index 4. A tag that is not in the list has IndexOf -1, so it also maps to the last
        /// title.
        /// </summary>
        private TitleTag GetPreviousTitle(ObservableCollection<TitleTag> TitleTagsList, TitleTag currenttag)
        {
            int idx1 = TitleTagsList.IndexOf(currenttag) - 1;
            if (idx1 < 0)
                idx1 = TitleTagsList.Count - 1;
            TitleTag obj = TitleTagsList[idx1];
            if (obj == null)
                obj = TitleTagsList[0];
            return obj;
        }
        /// <summary>
        /// Steps one title forward and wraps from the last to the first: with 5 titles, index 4
        /// gives index 0. A tag that is not in the list has IndexOf -1, so it maps to the first
        /// title.
        /// </summary>
        private TitleTag GetNextTitle(ObservableCollection<TitleTag> TitleTagsList, TitleTag currenttag)
        {
            int idx1 = TitleTagsList.IndexOf(currenttag) + 1;
            if (TitleTagsList.Count <= idx1)
                idx1 = 0;
            TitleTag obj = TitleTagsList[idx1];
            if (obj == null)
                obj = TitleTagsList[0];
            return obj;
        }



        /// <summary>
        /// Stops repeated taps from pushing several verse pages. It is set by the first tap and
        /// cleared each time TitleList_Appearing runs.
        /// </summary>
        bool Clicked;
        private void TitleList_Appearing(object sender1, EventArgs e)
        {
            Clicked = false;
        }
        private void TitleListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Clicked) return;
            Clicked = true;
            try
            {
                TitleTag obj = (TitleTag)e.Item;
                Application.Current.MainPage.Navigation.PushAsync(new MotonQasida.Abyat.AbyatList(obj));
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Opening the search box always hides any earlier result list. A second press closes the
        /// box again.
        /// </summary>
        private void PopUpSearch_Clicked(object sender, EventArgs args)
        {
            PopupListView.IsVisible = false;   
            PopupSearchView.IsVisible = !PopupSearchView.IsVisible;
            txt_Search.Focus();
        }
        private void btn_CloseSearch_Clicked(object sender, EventArgs args)
        {
            PopupListView.IsVisible = false;
            PopupSearchView.IsVisible = false;
        }
        /// <summary>
        /// Searches every verse half of every title after stripping diacritics and tatweel from
        /// both the halves and the query, then groups the hits by title.
        /// </summary>
        private void btn_Search_Clicked(object sender, EventArgs args)
        {
            if (String.IsNullOrWhiteSpace(txt_Search.Text))
            {
                DisplayAlert("تحذير", "أدخل كلمة البحث", "موافق");
                return;
            }

            ObservableCollection<SearchTag> resultSearch = new ObservableCollection<SearchTag>();
            var SearchStr = removeAccents(txt_Search.Text);
            foreach (var keyval in Vars.fileReader.DicTitles)
            {
                SearchTag sList;
                List<int> x = Enumerable.Range(0, keyval.Value.Count)
                    .Where(i => removeAccents(keyval.Value[i]).Contains(SearchStr)).ToList();

                List<int> AbyatCountSelected = Vars.fileReader.DicTitlesCount[keyval.Key];

                // Halves come in pairs, with the first half at an even index and the second at the
                // next odd one. A hit at index 7 becomes 6, so the verse is shown as halves 6 and
                // 7 with verse number AbyatCountSelected[3].
                for (int y = 0; y < x.Count; y++)
                    x[y] = x[y] % 2 != 0 ? x[y] - 1 : x[y];
                x = x.Distinct().ToList();

                if (x != null && x.Count > 0)
                {
                    sList = new SearchTag();
                    sList.SearchtextTitle = keyval.Key;
                    // A verse matching in both halves is listed once.
                    x.ForEach(it => sList.Add(new AbyatTag
                    {  NumAbyat= AbyatCountSelected[it/2],  text1 = keyval.Value[it] + "  " + keyval.Value[it + 1], tag = keyval.Key}));
                    // Highlighting runs on the stripped text, because SearchStr is stripped too
                    // and match offsets in the original text would not line up with it.
                    sList.listAbyat.ForEach(it => it.formattedString = FormatStringAccents(it.text1, SearchStr));
                    resultSearch.Add(sList);
                }

            }

            if (resultSearch.Count == 0)
            {
                DisplayAlert("", "لا يوجد نتائج للبحث", "موافق");
                return;
            }

            PopupListView.IsVisible = true;
            PopupSearchView.IsVisible = false;
            SearchListView.ItemsSource = resultSearch;
        }
        /// <summary>
        /// Strips the verse text in the same way as removeAccents, then splits it into spans around
        /// each match of the already stripped query.
        /// </summary>
        private FormattedString FormatStringAccents(string text, string searchstr)
        {
            var normalizedString = text.Normalize(NormalizationForm.FormKD);
            StringBuilder stringWithoutDiacritics = new StringBuilder();

            foreach (var c in normalizedString)
            {
                var unicodeCategory = Char.GetUnicodeCategory(c);
                if (unicodeCategory != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    stringWithoutDiacritics.Append(c);
                }
            }
            string returnText = stringWithoutDiacritics.ToString().Normalize(NormalizationForm.FormKD).Replace("ـ", "");
            return AllIndexesOf(returnText, searchstr);
        }


        /// <summary>
        /// Emits a plain span before each non-overlapping occurrence of value and a red bold span
        /// for the match, consuming str from the front after each hit. For example, str "abcab"
        /// with value "ab" gives "", "ab", "c", "ab", "". An empty value returns no spans, since
        /// IndexOf would otherwise find it at 0 on every pass.
        /// </summary>
        public FormattedString AllIndexesOf(string str, string value)
        {
            FormattedString formattedString = new FormattedString();
            if (String.IsNullOrEmpty(value))
                return formattedString;

            int i = 0;

            try
            {
                while (true)
                {
                    i = str.IndexOf(value);
                    if (i == -1)
                    {
                        formattedString.Spans.Add(new Span { Text = str, FontSize = 21, FontAttributes = FontAttributes.None });
                        return formattedString;
                    }
                    formattedString.Spans.Add(new Span { Text = str.Substring(0, i), FontSize = 21, FontAttributes = FontAttributes.None });
                    formattedString.Spans.Add(new Span { Text = str.Substring(i, value.Length), FontSize = 21, ForegroundColor = Color.Red, FontAttributes = FontAttributes.Bold });

                    str = str.Remove(0, i + value.Length);
                    i += value.Length;

                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, the spans built so far are still returned.
                Console.WriteLine(ex.Message);
            }
            return formattedString;
        }

        /// <summary>
        /// Finds the title row whose text equals the hit's tag and opens its verse page with the
        /// tapped verse passed along. No match gives AbyatList a null title.
        /// </summary>
        private void SearchListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            AbyatTag itemSelected = (AbyatTag)e.Item;
            ObservableCollection<TitleTag> col = (ObservableCollection<TitleTag>)TitleListView.ItemsSource;
            TitleTag obj = col.Where(it => it.textTitle == itemSelected.tag).FirstOrDefault();
            Application.Current.MainPage.Navigation.PushAsync(new MotonQasida.Abyat.AbyatList(obj, itemSelected));

        }
        private string removeAccents(string text)
        {
            // FormKD decomposition separates combining marks from their base letters. Dropping
            // NonSpacingMark characters removes Arabic vowel marks, and deleting the tatweel lets
            // elongated words match plain ones.
            var normalizedString = text.Normalize(NormalizationForm.FormKD);
            StringBuilder stringWithoutDiacritics = new StringBuilder();

            foreach (var c in normalizedString)
            {
                var unicodeCategory = Char.GetUnicodeCategory(c);
                if (unicodeCategory != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    stringWithoutDiacritics.Append(c);
                }
            }
            return stringWithoutDiacritics.ToString().Normalize(NormalizationForm.FormKD).Replace("ـ", "");
        }
        /// <summary>
        /// Back first closes the result list and shows the search box again, then closes the search
        /// box, and only then leaves the page. Returning true consumes the press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupListView.IsVisible)
            {
                PopupListView.IsVisible = false;
                PopupSearchView.IsVisible = true;
                return true;
            }
            else if (PopupSearchView.IsVisible)
            {
                PopupSearchView.IsVisible = false;
                return true;
            }
            else
            {
                base.OnBackButtonPressed();
                return false;
            }

        }



    }

}
