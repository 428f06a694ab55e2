using MotonQasida.GlobalVars;
using MotonQasida.Tags;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using static MotonQasida.GlobalVars.Vars;

namespace MotonQasida.Manage
{
    /// <summary>
    /// Downloads files into Vars.MP3Path one after another, retrying a failed file, and reports
    /// progress on the UI thread: to the widgets in Vars.ItemDownloadView (the content update), or
    /// to the download page's own widgets (recitations).
    /// </summary>
    public class DownloadFileAsync
    {
        static readonly HttpClient httpClient = new HttpClient();
        // Attempts per file before the download gives up.
        const int MaxFailed = 3;

        /// <summary>
        /// Set by the pause button: the download stops after the current file and does not raise
        /// done. Cleared when a download starts.
        /// </summary>
        public bool StopLooping = false;

        bool ShowProgress;
        bool SkipExisting;
        int LastPercent = -1;

        // The download page's widgets; null when progress goes to Vars.ItemDownloadView.
        ProgressBar MyProgressBar;
        Label lbl_UpPerc;
        Label lbl_DownPerc;
        Button btn_Download;
        StackLayout LayoutChoose;

        /// <summary>
        /// For the content update. SkipExisting keeps files already downloaded (the icons, which
        /// only new texts add); otherwise every file is fetched again (data and texts change with
        /// each version).
        /// </summary>
        public DownloadFileAsync(bool ShowProgress, bool SkipExisting)
        {
            this.ShowProgress = ShowProgress;
            this.SkipExisting = SkipExisting;
        }

        /// <summary>
        /// For the download page: while a download runs the page is held (chooser hidden, the
        /// button pauses, progress shown) and it is given back when the download ends or stops.
        /// </summary>
        public DownloadFileAsync(bool ShowProgress, ProgressBar MyProgressBar, Label lbl_UpPerc, Label lbl_DownPerc, Button btn_Download, StackLayout LayoutChoose)
        {
            this.ShowProgress = ShowProgress;
            this.MyProgressBar = MyProgressBar;
            this.lbl_UpPerc = lbl_UpPerc;
            this.lbl_DownPerc = lbl_DownPerc;
            this.btn_Download = btn_Download;
            this.LayoutChoose = LayoutChoose;
        }

        /// <summary>
        /// Each file from fromUrl + name to MP3Path/toFolder/name; raises done when all are in.
        /// Throws when a file can't be had, so the caller's catch ends the update.
        /// </summary>
        public async Task DownloadFileAsyncProgressV2(List<string> files, string fromUrl, string toFolder, EventHandler done)
        {
            StopLooping = false;
            List<ItemDownload> items = files.Select((name, i) => new ItemDownload()
            {
                Id = i,
                UrlDownloadFrom = fromUrl + name,
                UrlSaveTo = Path.Combine(MP3Path, toFolder, name)
            }).ToList();

            if (await DownloadItemsAsync(items, "جاري تحديث التطبيق", SkipExisting))
                done?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Old audio system: one file per verse, reciter/text/n.mp3 for n = 1 .. the text's length.
        /// </summary>
        public async Task DownloadFileAsyncProgressV2(DownLoadTag DownLoadData, EventHandler done)
        {
            string folder = DownLoadData.QariObj.EnglishText + "/" + DownLoadData.QaseadObj.EnglishText + "/";
            List<string> files = new List<string>();
            for (int n = 1; n <= DownLoadData.QaseadObj.length; n++)
                files.Add(folder + n + ".mp3");
            await DownloadAudioAsync(files, DownLoadData, done);
        }

        /// <summary>
        /// New audio system: one file per text, reciter/text.mp3, and its verse start times,
        /// reciter/Duration/text.txt.
        /// </summary>
        public async Task DownloadFileAsyncProgressV2New(DownLoadTag DownLoadData, EventHandler done)
        {
            string qari = DownLoadData.QariObj.EnglishText;
            string qaseda = DownLoadData.QaseadObj.EnglishText;
            await DownloadAudioAsync(new List<string>() { qari + "/" + qaseda + ".mp3", qari + "/Duration/" + qaseda + ".txt" }, DownLoadData, done);
        }

        /// <summary>
        /// Recitation files go from MP3ServerPath to MP3Path under the same relative path; files
        /// already there are kept. done may be null (a single item).
        /// </summary>
        private async Task DownloadAudioAsync(List<string> files, DownLoadTag DownLoadData, EventHandler done)
        {
            StopLooping = false;
            string title = DownLoadData.QaseadObj.ArabicText + " - " + DownLoadData.QariObj.ArabicText;
            List<ItemDownload> items = files.Select((name, i) => new ItemDownload()
            {
                Id = i,
                UrlDownloadFrom = MP3ServerPath + name,
                UrlSaveTo = MP3Path + name
            }).ToList();

            HoldPage(title);
            bool finished;
            try
            {
                finished = await DownloadItemsAsync(items, title, true);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
                GiveBackPage();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("خطأ", "تعذر تنزيل الملفات", "موافق");
                });
                return;
            }
            // The page is given back before done, so the next queued item holds it again.
            GiveBackPage();
            if (finished)
                done?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Downloads the items in order. Returns false when StopLooping ended it early, and throws
        /// when an item still fails after MaxFailed attempts.
        /// </summary>
        private async Task<bool> DownloadItemsAsync(List<ItemDownload> items, string title, bool skipExisting)
        {
            LastPercent = -1;
            for (int i = 0; i < items.Count; i++)
            {
                if (StopLooping) return false;
                ItemDownload item = items[i];
                if (!(skipExisting && File.Exists(item.UrlSaveTo)))
                {
                    while (true)
                    {
                        try
                        {
                            await DownloadItemAsync(item, title, i, items.Count);
                            break;
                        }
                        catch (Exception err)
                        {
                            item.CountFailed++;
                            Console.WriteLine($"{item.UrlDownloadFrom} failed {item.CountFailed}: {err.Message}");
                            if (item.CountFailed >= MaxFailed) throw;
                            await Task.Delay(1000);
                        }
                    }
                }
                Report(title, i, items.Count, 1);
            }
            return true;
        }

        /// <summary>
        /// The file is written only once it is wholly received, so a broken download never leaves
        /// a part file that would later be taken as present.
        /// </summary>
        private async Task DownloadItemAsync(ItemDownload item, string title, int index, int count)
        {
            using (HttpResponseMessage response = await httpClient.GetAsync(item.UrlDownloadFrom, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                long length = response.Content.Headers.ContentLength ?? 0;
                using (Stream input = await response.Content.ReadAsStreamAsync())
                using (MemoryStream output = new MemoryStream())
                {
                    byte[] buffer = new byte[81920];
                    int read;
                    while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        if (length > 0)
                            Report(title, index, count, (double)output.Length / length);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(item.UrlSaveTo));
                    File.WriteAllBytes(item.UrlSaveTo, output.ToArray());
                }
            }
        }

        /// <summary>
        /// Shows the share done so far, only when the whole percent changes. The shared widgets
        /// are read when the report runs: the view is made visible, unless it has been hidden
        /// (ProgressBarView null), then nothing is shown.
        /// </summary>
        private void Report(string title, int index, int count, double fraction)
        {
            if (!ShowProgress || count == 0) return;
            double progress = Math.Min(1, (index + fraction) / count);
            int percent = (int)(progress * 100);
            if (percent == LastPercent) return;
            LastPercent = percent;
            string downText = percent + "%  (" + (index + 1) + " / " + count + ")";

            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (LayoutChoose != null)
                    {
                        MyProgressBar.Progress = progress;
                        lbl_UpPerc.Text = title;
                        lbl_DownPerc.Text = downText;
                    }
                    else if (ItemDownloadView.ProgressBarView != null)
                    {
                        ItemDownloadView.ProgressBarView.IsVisible = true;
                        ItemDownloadView.MyProgressBar.Progress = progress;
                        ItemDownloadView.lbl_UpPerc.Text = title;
                        ItemDownloadView.lbl_DownPerc.Text = downText;
                    }
                }
                catch { }
            });
        }

        private void HoldPage(string title)
        {
            if (LayoutChoose == null) return;
            Device.BeginInvokeOnMainThread(() =>
            {
                LayoutChoose.IsVisible = false;
                btn_Download.Text = "إيقاف مؤقت";
                MyProgressBar.Progress = 0;
                lbl_UpPerc.Text = title;
                lbl_DownPerc.Text = "";
                lbl_UpPerc.IsVisible = lbl_DownPerc.IsVisible = MyProgressBar.IsVisible = true;
            });
        }

        private void GiveBackPage()
        {
            if (LayoutChoose == null) return;
            Device.BeginInvokeOnMainThread(() =>
            {
                LayoutChoose.IsVisible = true;
                btn_Download.Text = "تنزيل الملفات";
                lbl_UpPerc.IsVisible = lbl_DownPerc.IsVisible = MyProgressBar.IsVisible = false;
            });
        }
    }
}
