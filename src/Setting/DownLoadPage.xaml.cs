/*
 * Lets the user pick a text and a reciter, or all of either through two checkboxes, and downloads
 * the matching audio pairs one after another. The download button's handler validates the choice,
 * asks for confirmation, fills listToDownload through GetListToDownLoad and starts only the first
 * item. DownloadStart passes ItemDownloaded to DownloadClass, and DownLoadPage_ItemDownloaded,
 * subscribed in the constructor, drops the finished head and starts the next item until the queue
 * is empty. The button text doubles as the running state (pause label while busy), and a hidden
 * LayoutChoose marks a download in progress for the toolbar handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using MotonQasida.Tags;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownLoadPage : ContentPage
    {
        /// <summary>
        /// Built in the constructor with the progress bar, both labels, the button and LayoutChoose
        /// so it can update them during a transfer; its StopLooping flag is how the pause branch of
        /// btn_Download_OnClick reaches a running download.
        /// </summary>
        DownloadFileAsync DownloadClass = null;
        public event EventHandler ItemDownloaded;

        /// <summary>
        /// AllQasead picks the picker's source: true reads every text of every group in
        /// Vars.DicListMotonArabic, false reads only the flat Vars.ListQaseadArabic list.
        /// </summary>
        public DownLoadPage(string title = "تنزيل الملفات الصوتية", bool AllQasead = false)
        {
            InitializeComponent();
            // Subscribed once here, so the same handler instance is handed to every DownloadStart
            // call and the chain of downloads can advance.
            ItemDownloaded += DownLoadPage_ItemDownloaded;
            DownloadClass = new DownloadFileAsync(true, MyProgressBar, lbl_UpPerc, lbl_downPerc, btn_Download, LayoutChoose);
            try
            {
                Title = title;
                ObservableCollection<QaseadQariTag> source = new ObservableCollection<QaseadQariTag>();

                #region get Qasead
                // Each group is matched by key and index in the English and length dictionaries;
                // any entry that throws while being read is skipped by the empty catches rather
                // than ending the loop.
                if (AllQasead)
                {
                    foreach (var kv in Vars.DicListMotonArabic)
                    {
                        try
                        {
                            for (int i = 0; i < kv.Value.Count; i++)
                            {
                                try
                                {
                                    source.Add(new QaseadQariTag() { 
                                        ArabicText = kv.Value[i], 
                                        EnglishText = Vars.DicListMotonEnglish[kv.Key][i], 
                                        length = Vars.DicListMotonLength[kv.Key][i] 
                                    });
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                }
                else
                {
                    // The three flat lists are read by the same index, so an index that throws in
                    // any of them drops only that text.
                    for (int i = 0; i < Vars.ListQaseadArabic.Count; i++)
                    {
                        try
                        {
                            source.Add(new QaseadQariTag()
                            {
                                ArabicText = Vars.ListQaseadArabic[i], 
                                EnglishText = Vars.ListQaseadEnglish[i], 
                                length = Vars.ListLength[i]
                            });
                        }
                        catch { }
                    }
                }
                #endregion

                cmb_Qasead.ItemsSource = source;

                // With an open file, its text is preselected and the reciter picker is filled when
                // a text is selected (see OnQaseadPickerSelectedIndexChanged); without one, the
                // reciter picker gets GetQariDataSource(null) directly.
                if (Vars.fileReader != null)
                {
                    var MtnObj = source.FirstOrDefault(it => it.EnglishText == Vars.fileReader.Qaseada);
                    if (MtnObj != null)
                    {
                        cmb_Qasead.SelectedItem = MtnObj;
                    }
                }
                else
                {
                    var ArbSource = Functions.GetQariDataSource(null);
                    cmb_Qari.ItemsSource = ArbSource;
                }
                // Puts the two "all" labels into the accessibility tree with spoken Arabic names.
                AutomationProperties.SetIsInAccessibleTree(lbl_AllQari, true);
                AutomationProperties.SetName(lbl_AllQari, "اختيار جميعُ المُتُون");

                AutomationProperties.SetIsInAccessibleTree(lbl_AllQasead, true);
                AutomationProperties.SetName(lbl_AllQasead, "اختيار جميع القُرَّاء");

            }
            catch (Exception e)
            {
                // The alert is not awaited; the page still opens with whatever was set before the
                // failure.
                DisplayAlert("", e.Message, "ok");
            }
        }

        /// <summary>
        /// Assumes the finished item is listToDownload[0] and that the list is not empty when the
        /// event fires.
        /// </summary>
        private void DownLoadPage_ItemDownloaded(object sender, EventArgs e)
        {
            //download complete delete first item notified
            ConfigFilesDownloader.HideProgressBar();
            listToDownload.Remove(listToDownload[0]);

            if (listToDownload.Count == 0)
            {
                // The event can be raised from the Task.Run work in DownloadStart, so the controls
                // are touched only on the main thread.
                Device.BeginInvokeOnMainThread(
                async () =>
                {
                    chk_Qasead.IsEnabled = true;
                    chk_Qari.IsEnabled = true;
                    // Resetting the label takes the button out of its pause state, so the next
                    // click builds a new list instead of setting StopLooping.
                    btn_Download.Text = "تنزيل الملفات";
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "تم بحمد الله تنزيل الملفات", "موافق");
                });

                return;
            }

            // Passing ItemDownloaded again keeps the chain going, so each completion starts the
            // following item.
            DownloadStart(listToDownload[0], ItemDownloaded);
        }

        /// <summary>
        /// Runs each download off the UI thread after a 300 ms delay; IsNewSys picks which of
        /// DownloadClass's two download methods serves the pair.
        /// </summary>
        private void DownloadStart(DownLoadTag DownLoadData, EventHandler ItemDownloaded = null)
        {
            Device.StartTimer(TimeSpan.FromSeconds(0.300), () =>
            {
                Task.Run(async () =>
                {
                    if (Functions.IsNewSys(DownLoadData.QaseadObj.EnglishText, DownLoadData.QariObj.EnglishText))
                    {
                        await DownloadClass.DownloadFileAsyncProgressV2New(DownLoadData, ItemDownloaded);
                    }
                    else
                    {
                        await DownloadClass.DownloadFileAsyncProgressV2(DownLoadData, ItemDownloaded);
                    }
                    // The reader preference is saved for each downloaded pair; the opened text's
                    // reciter changes only for an item of that text.
                    SharedPrefrence.SetReaderString(DownLoadData.QariObj.EnglishText, DownLoadData.QaseadObj.EnglishText);
                    if (Vars.fileReader != null && Vars.fileReader.Qaseada == DownLoadData.QaseadObj.EnglishText)
                    {
                        Vars.fileReader.Reader = DownLoadData.QariObj.EnglishText;
                    }
                });

                // Returning false makes the timer fire once, so each call starts exactly one
                // download.
                return false;
            });
        }

        /// <summary>
        /// One button both starts and pauses: while a download runs its text is the pause label,
        /// which contains the tested substring.
        /// </summary>
        private async void btn_Download_OnClick(object sender, EventArgs e)
        {
            try
            {
                //pause
                if (btn_Download.Text.Contains("يقاف"))
                {
                    // Only raises the flag; the downloader decides when to stop, and the queue is
                    // left as it is.
                    DownloadClass.StopLooping = true;
                    return;
                }

                // Clearing before validation means a rejected click also empties any earlier
                // queue.
                listToDownload.Clear();
                var QaseadCbox_SelectedItem = (QaseadQariTag)cmb_Qasead.SelectedItem;
                // Each side needs either a picker selection or its "all" checkbox; otherwise the
                // user is warned and nothing starts.
                if (QaseadCbox_SelectedItem == null && chk_Qasead.IsChecked == false)
                {
                    await DisplayAlert("تحذير", "اختر المتن", "موافق");
                    return;
                }
                var QariCbox_SelectedItem = (QaseadQariTag)cmb_Qari.SelectedItem;
                if (QariCbox_SelectedItem == null && chk_Qari.IsChecked == false)
                {
                    await DisplayAlert("تحذير", "اختر القارئ", "موافق");
                    return;
                }
                // This text is only refused when picked singly; with the "all texts" checkbox it
                // can still enter the queue.
                if (QaseadCbox_SelectedItem != null && QaseadCbox_SelectedItem.EnglishText.Contains("hidayatmortab"))
                {
                    await DisplayAlert("", "تحت التطوير", "موافق");
                    return;
                }
                // Builds the confirmation wording from the four checkbox combinations, e.g. both
                // unchecked gives "<text> for reciter <reciter>" using the Arabic names.
                string s = "";
                if (chk_Qasead.IsChecked && chk_Qari.IsChecked)
                    s = "جميع المتون لجميع القرَّاء";
                else if (chk_Qasead.IsChecked && chk_Qari.IsChecked == false)
                    s = "جميع المتون للقارئ " + QariCbox_SelectedItem.ArabicText;
                else if (chk_Qasead.IsChecked == false && chk_Qari.IsChecked)
                    s = QaseadCbox_SelectedItem.ArabicText + " لجميع القرَّاء";
                else if (chk_Qasead.IsChecked == false && chk_Qari.IsChecked == false)
                    s = QaseadCbox_SelectedItem.ArabicText + " للقارئ " + QariCbox_SelectedItem.ArabicText;

                // Checked after validation so an offline user still sees selection warnings first.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await DisplayAlert("خطأ", "لا يوجد اتصال بالإنترنت", "موافق");
                    return;
                }

                // The user can cancel here; nothing on the page has changed yet.
                if (!(string.IsNullOrWhiteSpace(s)))
                {
                    if (!(await DisplayAlert("تحذير", "سيتم تنزيل (" + s + ")", "موافق", "إغلاق")))
                    {
                        return;
                    }
                }

                // Hiding the chooser is what ToolbarItem_Clicked reads as "download running".
                LayoutChoose.IsVisible = false;
                btn_Download.Text = "إيقاف مؤقت";
                lbl_downPerc.IsVisible = lbl_UpPerc.IsVisible = MyProgressBar.IsVisible = true;
                lbl_UpPerc.Text = "الرجاء الإنتظار...";

                #region Create ListToDownload
                // Fills the queue from the current checkboxes and pickers.
                GetListToDownLoad();
                #endregion

                if (listToDownload.Count == 1)
                {
                    DownloadStart(listToDownload[0], ItemDownloaded);
                    return;
                }

                // Only the head starts here; the rest follow through ItemDownloaded. On an empty
                // queue the index throws, and the catch shows the message and brings back the
                // choices.
                DownloadStart(listToDownload[0], ItemDownloaded);
            }
            catch (Exception err)
            {
                await DisplayAlert("", err.Message, "ok");
                LayoutChoose.IsVisible = true;
            }
        }

        /// <summary>
        /// Shared queue between the click handler, GetListToDownLoad and
        /// DownLoadPage_ItemDownloaded; its head is always the item in progress.
        /// </summary>
        List<DownLoadTag> listToDownload = new List<DownLoadTag>();
        /// <summary>
        /// Turns the four checkbox combinations into text/reciter pairs, each side taken as a Clone
        /// of the picker item.
        /// </summary>
        private void GetListToDownLoad()
        {
            var QaseadCbox_SelectedItem = (QaseadQariTag)cmb_Qasead.SelectedItem;
            var QariSelectedItem = (QaseadQariTag)cmb_Qari.SelectedItem;
            if (chk_Qasead.IsChecked && chk_Qari.IsChecked)
            { 
                //all Qaseed all qurra
                var QaseadSource = (ObservableCollection<QaseadQariTag>)cmb_Qasead.ItemsSource;
                // All texts with all reciters: each text is paired with its own reciter list, so
                // texts having 2, 4 and 1 reciters give 7 items.
                for (int i = 0; i < QaseadSource.Count; i++)
                {
                    var QariList = Functions.GetQariDataSource(QaseadSource[i].EnglishText);
                    for (int j = 0; j < QariList.Count; j++)
                    {
                        listToDownload.Add(new DownLoadTag()
                        {
                            QaseadObj = (QaseadQariTag)QaseadSource[i].Clone(),
                            QariObj = (QaseadQariTag)QariList[j].Clone()
                        });
                    }
                }
            }
            else if (chk_Qasead.IsChecked && !chk_Qari.IsChecked)
            {
                //all Qaseed only item Qari selected
                var QaseadSource = (ObservableCollection<QaseadQariTag>)cmb_Qasead.ItemsSource;
                // All texts with one reciter: a text is queued only if its reciter list has an
                // entry with the chosen reciter's EnglishText, so texts that reciter never
                // recorded are skipped.
                for (int i = 0; i < QaseadSource.Count; i++)
                {
                    var QariList = Functions.GetQariDataSource(QaseadSource[i].EnglishText);
                    var exist = QariList.FirstOrDefault(it => it.EnglishText == QariSelectedItem.EnglishText);
                    if (exist != null)
                    {
                        listToDownload.Add(new DownLoadTag()
                        {
                            QaseadObj = (QaseadQariTag)QaseadSource[i].Clone(),
                            QariObj = (QaseadQariTag)QariSelectedItem.Clone()
                        });
                    }
                }
            }
            else if (!chk_Qasead.IsChecked && chk_Qari.IsChecked)
            {
                //only item Qaseed selected and all Qari
                var QariList = Functions.GetQariDataSource(QaseadCbox_SelectedItem.EnglishText);
                // One text with all of its reciters, in the order GetQariDataSource returns them.
                for (int i = 0; i < QariList.Count; i++)
                {
                    listToDownload.Add(new DownLoadTag()
                    {
                        QaseadObj = (QaseadQariTag)QaseadCbox_SelectedItem.Clone(),
                        QariObj = (QaseadQariTag)QariList[i].Clone()
                    });
                }
            }
            else if (!chk_Qasead.IsChecked && !chk_Qari.IsChecked)
            {
                //only item Qaseed selected and only item Qari selected
                listToDownload.Add(new DownLoadTag()
                {
                    QaseadObj = (QaseadQariTag)QaseadCbox_SelectedItem.Clone(),
                    QariObj = (QaseadQariTag)QariSelectedItem.Clone()
                });
            }
        }

        /// <summary>
        /// Checking "all texts" hides the text picker; the reciter layout is then shown, since
        /// otherwise it only appears once a text is picked.
        /// </summary>
        private void OnQaseadCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            btn_Download.Text = "تنزيل الملفات";
            cmb_Qasead.IsVisible = !e.Value;
            if (chk_Qasead.IsChecked)
            {
                if (!chk_Qari.IsChecked)
                {
                    LayoutQari.IsVisible = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Checking "all reciters" hides the reciter picker; the label reset keeps a later click a
        /// fresh start.
        /// </summary>
        private void OnQariCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            btn_Download.Text = "تنزيل الملفات";
            cmb_Qari.IsVisible = !e.Value;
        }
        /// <summary>
        /// A new text reloads the reciter picker with that text's reciters, so an earlier reciter
        /// choice is dropped.
        /// </summary>
        private void OnQaseadPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                btn_Download.Text = "تنزيل الملفات";
                var Qaseda_SelectedItem = (QaseadQariTag)((Picker)sender).SelectedItem;

                if (Qaseda_SelectedItem != null)
                {
                    LayoutQari.IsVisible = true;

                    var ArbSource = Functions.GetQariDataSource(Qaseda_SelectedItem.EnglishText);
                    cmb_Qari.ItemsSource = ArbSource;

                    // Preselects the open file's reciter when this text offers it.
                    if (Vars.fileReader != null)
                    {
                        var ArabicTextObj = ArbSource.FirstOrDefault(it => it.EnglishText == Vars.fileReader.Reader);
                        if (ArabicTextObj != null)
                        {
                            cmb_Qari.SelectedItem = ArabicTextObj;
                        }
                    }
                }

            }
            catch (Exception err)
            {
                DisplayAlert("", err.Message, "ok");
            }
        }
        /// <summary>
        /// Only resets the button label, so a changed reciter is never read as a pause request.
        /// </summary>
        private void OnQariPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                btn_Download.Text = "تنزيل الملفات";
            }
            catch (Exception err)
            {
                DisplayAlert("", err.Message, "ok");
            }
        }

        /// <summary>
        /// Blocks opening the voice manager while a download runs, judged by LayoutChoose being
        /// hidden.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (!LayoutChoose.IsVisible)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "الرجاء ايقاف التنزيل", "موافق");
                return;
            }
            Application.Current.MainPage.Navigation.PushAsync(new ManageVoices("إدارة الملفات الصوتية"));
        }
    }
}
