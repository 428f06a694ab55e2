/*
 * Checks the server's data version against the locally stored one and, when the server's is newer,
 * downloads an update in three chained stages: data files, icons, then text files. Each stage
 * passes the next stage's method as the handler for its download, and the last handler records the
 * new version, can reload stored data and offers to show the latest changes. NeedUpdateAsync must
 * run first on the same instance, because StartDownload reads the flag and the version it sets.
 * The shared UpdateRunning flag keeps a second update from starting while one is in progress.
 */
using MotonQasida.GlobalVars;
using MotonQasida.Interfaces;
using MotonQasida.Manage;
using MotonQasida.Setting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static MotonQasida.GlobalVars.Vars;
using static MotonQasida.Manage.SharedPrefrence;

namespace MotonQasida.Manage
{
    class ConfigFilesDownloader
    {
        /// <summary>
        /// Server version read by NeedUpdateAsync; FinishHandler saves it as the local version once
        /// every stage is done.
        /// </summary>
        int ServVers;
        /// <summary>
        /// Set only by NeedUpdateAsync and false until then, so StartDownload on a fresh instance
        /// ends without downloading.
        /// </summary>
        bool NeedUpdate;
        /// <summary>
        /// When true, FinishHandler reloads stored data and may send the app to its specific page.
        /// </summary>
        public bool LoadAfterFinish;
        public ConfigFilesDownloader()
        {
        }


        /// <summary>
        /// Only stores the given controls in ItemDownloadView for later use; it does not make them
        /// visible.
        /// </summary>
        public static void ShowProgressBar( ContentView ProgressBarView, ProgressBar MyProgressBar, Label lbl_UpPerc, Label lbl_DownPerc,Button btn_Download)
        {
            try
            {
                ItemDownloadView.ProgressBarView = ProgressBarView;
                ItemDownloadView.MyProgressBar = MyProgressBar;
                ItemDownloadView.lbl_UpPerc = lbl_UpPerc;
                ItemDownloadView.lbl_DownPerc = lbl_DownPerc;
                ItemDownloadView.btn_Download = btn_Download;
                

            }
            catch { }
        }


        public static void HideProgressBar()
        {
            try
            {
                // Clearing the stored view after hiding it makes later calls do nothing until
                // ShowProgressBar is called again. The update's stages call this from a background
                // task, so the view is hidden on the UI thread.
                if (ItemDownloadView.ProgressBarView != null)
                {
                    var view = ItemDownloadView.ProgressBarView;
                    Device.BeginInvokeOnMainThread(() => view.IsVisible = false);
                    ItemDownloadView.ProgressBarView = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// A reply that is not a whole number leaves ServVers at 0, so no update is reported unless
        /// the local version is below 0. For example, server "12" and local 10 gives true, while
        /// server "10" and local 10 gives false.
        /// </summary>
        public async Task<bool> NeedUpdateAsync()
        {
            int.TryParse(await Functions.SendPostServerAsync(new Dictionary<string, string>()
                {
                    {"OpType","CheckVNum"}
                }, "GetData.php"), out ServVers);
            int LocalVer = getUpdatedVersion();
            System.Console.WriteLine($"{LocalVer.ToString()}   {ServVers.ToString()}");
            NeedUpdate = ServVers > LocalVer;
            return NeedUpdate;
        }


        public async Task<bool> NotificationAsync(INotificationManager notificationManager)
        {

            // The reply must have at least four lines of the form "key:value"; fewer lines or a
            // line without ':' throws here. Only the first ':' of a line ends its key.
            var splitTxt = (await Functions.SendPostServerAsync(new Dictionary<string, string>()
                {
                    {"OpType","Notification"}
                }, "GetData.php")).Split('\n');

            var title = splitTxt[0].Split(new[] { ':' }, 2)[1];
            var message = splitTxt[1].Split(new[] { ':' }, 2)[1];
            // Splitting on every ':' keeps only the text between the first and second colon.
            var code = splitTxt[2].Split(':')[1];
            // The notification is stored and sent only when the server says to send it (send:1)
            // and its code is newer than the stored one.
            int.TryParse(splitTxt[3].Split(':')[1], out int send_not);
            
            int.TryParse(code, out int serverNotificationCode);

            int notificationCode = getNotificationVersion();
            // For example, a reply with send 1 and code 7 against a stored 5 saves 7 and schedules
            // the notification five seconds from now. A repeat of code 7 then sends nothing.
            if (send_not == 1 && serverNotificationCode > notificationCode)
            {

                SharedPrefrence.SetNotificationVersion(serverNotificationCode);
                notificationManager.SendNotification(title, message, DateTime.Now.AddSeconds(5));

            }
            // Returns true whenever parsing gets this far, whether or not a notification was sent.
            return true;

        }

        /// <summary>
        /// Returns at once if an update is already running. Otherwise the timer fires once after
        /// exeAfterSec seconds, because its callback returns false, and the work then runs on a
        /// background task.
        /// </summary>
        public void StartDownload(int exeAfterSec = 0)
        {
            
            if (UpdateRunning) { return; }
            UpdateRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(exeAfterSec), () =>
            {

                Task.Run(async () =>
                {
                    try
                    {
                        if (NeedUpdate)
                        {
                            System.Console.WriteLine("Start 1");

                            DownloadFileAsync DFA = new DownloadFileAsync(true, false);
                            // IconsDownloadHandler is passed as the handler that starts the icon
                            // stage.
                            await  DFA.DownloadFileAsyncProgressV2(listFileServertoDownload,MP3ServerDataPath, DataFileName, IconsDownloadHandler);
                        }
                        else
                        {
                            // Nothing to download, so the flag is cleared here, since no later
                            // handler will clear it.
                            UpdateRunning = false;
                            HideProgressBar();
                        }
                    }
                    catch (Exception er)
                    {
                        HideProgressBar();
                        UpdateRunning = false;
                    }
                });

                return false;
            });




        }

        /// <summary>
        /// async void, so each failure must be caught here. The catch clears the running flag so a
        /// later StartDownload can run again.
        /// </summary>
        private async void IconsDownloadHandler(object sender, EventArgs e)
        {
            try
            {
                System.Console.WriteLine("Start2");
                var names = FileReader.ReadData("ListQaseadEnglish").ToList();
                names.AddRange(FileReader.ReadData("ListMotonEnglish").ToList());
                // Builds one icon name per entry of both lists. For example, entry "X" becomes
                // "icon_X.png".
                var files = names.Select(r => $"icon_{r}.png").ToList();
                // Unlike the other two stages, this one passes true as the second constructor
                // argument.
                DownloadFileAsync DFA = new DownloadFileAsync(true,true);
                await DFA.DownloadFileAsyncProgressV2(files, MP3ServerDataPath+"images/", IconsFileName, TextDownloadHandler);

            }
            catch {
                UpdateRunning = false;
                HideProgressBar();
            }
        }
        private async void TextDownloadHandler(object sender, EventArgs e)
        {

            try
            {
                System.Console.WriteLine("Start3");
                // Only the first list gets text files, plus the two extra files AboutApp and
                // LastUpdate.
                var names = FileReader.ReadData("ListQaseadEnglish").ToList();
                names.Add("AboutApp");
                names.Add("LastUpdate");
                var files = names.Select(r => r + ".txt").ToList();
                DownloadFileAsync DFA = new DownloadFileAsync(true, false);

                await DFA.DownloadFileAsyncProgressV2(files, MP3ServerDataPath+"TextFiles/", TextFileName, FinishHandler);
            }
            catch {
                UpdateRunning = false;
                HideProgressBar();
            }
        }

        private void FinishHandler(object sender, EventArgs e)
        {

            try
            {
                HideProgressBar();
                
                System.Console.WriteLine("Done");
              
                // Saving the server version here means the next NeedUpdateAsync reports no update
                // until the server's number rises again.
                SharedPrefrence.SetUpdatedVersion(ServVers);


            }
            catch (Exception err) { System.Console.WriteLine("Errorrrrr" + err.Message); }

            try
            {
                if (LoadAfterFinish)
                {
                    StorageDataLoader storage = new StorageDataLoader();
                    // ReloadView is set only when loading succeeds. It is never cleared here, so
                    // it may keep a true value set by other code.
                    if (storage.LoadData()) ReloadView = true;
                }
                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Navigates only when the main page's navigation stack holds a single
                        // page, so no page the user has opened is replaced.
                        if (ReloadView && Application.Current.MainPage.Navigation.NavigationStack.Count == 1) Functions.GoSpecificPage();
                        var res = await Application.Current.MainPage.DisplayAlert("تم تحديث التطبيق", "هل تود الإطّلاع على التحديثات؟", "موافق", "إغلاق");
                        try
                        {
                            if (res)
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new LastVersionUpdate("آخر التحديثات"), true);
                            }
                        }
                        catch { }
                    });
               
                }
                catch { }
            }
            catch { }
            // Cleared as soon as the alert is queued, not when the user closes it, so a new update
            // can start while the alert is still showing.
            UpdateRunning = false;
        }





    }
}
