using MotonQasida.GlobalVars;
using MotonQasida.Interfaces;
using MotonQasida.Manage;
using MotonQasida.Tags;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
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
            cmb_Loop.ItemsSource = Vars.ListLoopingString;
            cmb_Loop.SelectedIndex = 0;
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
            MessagingCenter.Unsubscribe<string, TitleTag>("AbyatList", "ToAbyat");
            MessagingCenter.Subscribe<string, TitleTag>("AbyatList", "ToAbyat", ToAbyat);
            MessagingCenter.Unsubscribe<string, TitleTag>("AbyatList", "LoopFromTo");
            MessagingCenter.Subscribe<string, TitleTag>("AbyatList", "LoopFromTo", LoopFromTo);
        }

        /// <summary>
        /// Leaving the page (back, or to the download page) ends its recitation.
        /// </summary>
        private void AbyatList_Disappearing(object sender, EventArgs e)
        {
            MessagingCenter.Unsubscribe<string, TitleTag>("AbyatList", "OpenPage");
            MessagingCenter.Unsubscribe<string, TitleTag>("AbyatList", "ToAbyat");
            MessagingCenter.Unsubscribe<string, TitleTag>("AbyatList", "LoopFromTo");
            StopRecitation();
        }

        private void OpenPage(string sender, TitleTag titleTag)
        {
            StopRecitation();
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

        /// <summary>
        /// Bookmarks this section; the Marks page opens it again through TitleList's autoopen.
        /// </summary>
        private void Mark_Clicked(object sender, EventArgs e)
        {
            string qaseda = Vars.fileReader.Qaseada;
            SharedPrefrence.SetMark(qaseda, CurrentTitle.Num, Vars.ListQaseadArabicAll[Vars.ListQaseadEnglishAll.IndexOf(qaseda)] + " - " + CurrentTitle.textTitle);
            DisplayAlert("", "تمت إضافة العلامة المرجعية", "موافق");
        }

        #region Recitation
        // The verse being recited (0 when stopped); Session ends the watch of an earlier play.
        int PlayingNum, Session;
        bool Paused, NewSys;
        // New system: each verse's start second (TimeDurations), the second the player last started
        // at, and the time played since (stopped while paused).
        List<double> Starts;
        double At;
        Stopwatch Clock = new Stopwatch();
        const int Tick = 250;

        private void Loop_SelectedIndexChanged(object sender, EventArgs e)
        {
            txt_From.IsVisible = txt_To.IsVisible = cmb_Loop.SelectedIndex == 3;
        }

        /// <summary>
        /// Play starts at the selected verse (a search hit or a tapped row), else the section's first;
        /// for verses x to y at x, loading x's section through TitleList when it is another. Then it
        /// pauses and resumes.
        /// </summary>
        private void Play_Clicked(object sender, EventArgs e)
        {
            if (PlayingNum != 0)
            {
                if (Paused)
                {
                    Paused = false;
                    btn_Play.Text = "إيقاف مؤقت";
                    Clock.Start();
                    if (NewSys ? DependencyService.Get<IAudioManagerNew>().Resume() : DependencyService.Get<IAudio>().Resume())
                        Watch();
                    else
                        PlayVerse(PlayingNum);
                }
                else
                {
                    Paused = true;
                    btn_Play.Text = "متابعة";
                    Clock.Stop();
                    if (NewSys) DependencyService.Get<IAudioManagerNew>().Pause(); else DependencyService.Get<IAudio>().Pause();
                }
                return;
            }
            if (string.IsNullOrEmpty(Vars.fileReader.Reader))
            {
                DisplayAlert("", "لا توجد تلاوة لهذا المتن", "موافق");
                return;
            }
            NewSys = Functions.IsNewSys(Vars.fileReader.Qaseada, Vars.fileReader.Reader);
            var numbers = Vars.fileReader.DicTitlesCount[CurrentTitle.textTitle];
            int selected = (AbyatListView.SelectedItem as AbyatTag)?.NumAbyat ?? 0;
            if (cmb_Loop.SelectedIndex != 3)
                PlayVerse(numbers.Contains(selected) ? selected : numbers[0]);
            else if (!ReadRange(out int x, out int y))
                DisplayAlert("تحذير", "أدخل رقمي البيتين (x) و (y) من 1 إلى " + LastVerse, "موافق");
            else if (numbers.Contains(x))
                PlayVerse(x);
            else
                MessagingCenter.Send<string, int>("TitleList", "Start", x);
        }

        private void Stop_Clicked(object sender, EventArgs e)
        {
            StopRecitation();
        }

        int LastVerse => Vars.fileReader.DicTitlesCount.Values.Last().Last();

        private bool ReadRange(out int x, out int y)
        {
            return int.TryParse(txt_From.Text, out x) & int.TryParse(txt_To.Text, out y) && 1 <= x && x <= y && y <= LastVerse;
        }

        /// <summary>
        /// Plays verse n of the section on screen with the text's reciter: old system its own file,
        /// new system the text's file from the verse's start second (the file runs on when n follows
        /// the verse just ended). A missing file ends the recitation and offers the download page.
        /// </summary>
        private void PlayVerse(int n)
        {
            string reader = Vars.fileReader.Reader, qaseda = Vars.fileReader.Qaseada;
            string file = Vars.MP3Path + reader + "/" + qaseda + (NewSys ? ".mp3" : "/" + n + ".mp3");
            string durations = Vars.MP3Path + reader + "/Duration/" + qaseda + ".txt";
            if (!FileReader.FileExists(file) || NewSys && !FileReader.FileExists(durations))
            {
                StopRecitation();
                OfferDownload(reader);
                return;
            }
            if (!NewSys)
                DependencyService.Get<IAudio>().PlayAudioFile(file);
            else if (n != PlayingNum + 1 || !DependencyService.Get<IAudioManagerNew>().IsPlaying())
            {
                string times = File.ReadAllText(durations);
                Starts = times.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(it => double.Parse(it.Trim(), CultureInfo.InvariantCulture)).ToList();
                DependencyService.Get<IAudioManagerNew>().PlayAudioFile(file, n, true, times);
                At = Starts[n - 1];
                Clock.Restart();
            }
            PlayingNum = n;
            Paused = false;
            btn_Play.Text = "إيقاف مؤقت";
            lbl_Playing.Text = "يُتلى البيت " + n;
            AbyatTag row = ((ObservableCollection<AbyatTag>)AbyatListView.ItemsSource).FirstOrDefault(it => it.NumAbyat == n);
            AbyatListView.SelectedItem = row;
            if (row != null)
                AbyatListView.ScrollTo(row, ScrollToPosition.MakeVisible, false);
            Watch();
        }

        /// <summary>
        /// Polls the player: a verse has ended when its file stops (old system), or when the time
        /// played reaches the next verse's start second or the file stops (new system).
        /// </summary>
        private void Watch()
        {
            int session = ++Session;
            Device.StartTimer(TimeSpan.FromMilliseconds(Tick), () =>
            {
                if (session != Session || Paused || PlayingNum == 0) return false;
                bool ended = NewSys ? PlayingNum < Starts.Count && At + Clock.Elapsed.TotalSeconds >= Starts[PlayingNum] || !DependencyService.Get<IAudioManagerNew>().IsPlaying()
                    : !DependencyService.Get<IAudio>().IsPlaying();
                if (ended) NextVerse();
                return !ended;
            });
        }

        /// <summary>
        /// The verse after PlayingNum under the repeat mode: none goes on (past the section through
        /// TitleList's "MainTitle", ending after the text's last verse); one verse repeats it; the
        /// section goes back to its first verse after its last; x to y goes back to x after y.
        /// </summary>
        private void NextVerse()
        {
            var numbers = Vars.fileReader.DicTitlesCount[CurrentTitle.textTitle];
            int n = PlayingNum, next = n + 1;
            if (cmb_Loop.SelectedIndex == 1)
                next = n;
            else if (cmb_Loop.SelectedIndex == 2 && n == numbers.Last())
                next = numbers[0];
            else if (cmb_Loop.SelectedIndex == 3 && ReadRange(out int x, out int y) && (n < x || n >= y))
                next = x;

            if (numbers.Contains(next))
                PlayVerse(next);
            else if (next > LastVerse)
                StopRecitation();
            else if (next == n + 1)
                MessagingCenter.Send<string, TitleTag>("TitleList", "MainTitle", CurrentTitle);
            else
                MessagingCenter.Send<string, int>("TitleList", "Start", next);
        }

        // TitleList's answer to "MainTitle": the next section, played on from its first verse.
        private void ToAbyat(string sender, TitleTag titleTag)
        {
            LoadAbyat(titleTag);
            PlayVerse(Vars.fileReader.DicTitlesCount[titleTag.textTitle][0]);
        }

        // TitleList's answer to "Start": the section holding verse x, played from x.
        private void LoopFromTo(string sender, TitleTag titleTag)
        {
            LoadAbyat(titleTag);
            PlayVerse(ReadRange(out int x, out int y) ? x : Vars.fileReader.DicTitlesCount[titleTag.textTitle][0]);
        }

        private void StopRecitation()
        {
            if (PlayingNum != 0)
            {
                if (NewSys) DependencyService.Get<IAudioManagerNew>().Stop(); else DependencyService.Get<IAudio>().Stop();
            }
            PlayingNum = 0;
            Paused = false;
            Session++;
            btn_Play.Text = "تشغيل";
            lbl_Playing.Text = "";
            AbyatListView.SelectedItem = null;
        }

        /// <summary>
        /// The download page preselects this text and its reciter from Vars.fileReader.
        /// </summary>
        private async void OfferDownload(string reader)
        {
            string name = Vars.ListQariArabic[Vars.ListQariEnglish.IndexOf(reader)];
            if (await DisplayAlert("تنبيه", "تلاوة هذا المتن بصوت " + name + " غير منزّلة، هل تود تنزيلها؟", "تنزيل", "إغلاق"))
                await Navigation.PushAsync(new Setting.DownLoadPage());
        }
        #endregion
    }
}
