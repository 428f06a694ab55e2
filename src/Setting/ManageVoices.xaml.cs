/*
 * Lists the recitation audio found under Vars.MP3Path and lets the user delete entries. The
 * constructor scans each known reciter folder. Poem subfolders go into one set of dictionaries and
 * single poem files into another, each keyed "reciter,poem" with a size label and a full path.
 * LoadDataNew then turns both sets into VoiceTag rows with Arabic names and the saved font, folder
 * entries first, and binds them to VoiceListView. Tapping a row asks for confirmation, deletes
 * that file or folder on disk and removes its row.
 */
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using MotonQasida.Tags;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageVoices : ContentPage
    {
        /// <summary>
        /// Poem subfolders per reciter, with their size labels and folder paths keyed
        /// "reciter,poem"; for reciter folder A and poem folder B the key is "A,B".
        /// </summary>
        Dictionary<string, List<string>> DicQariQasead = new Dictionary<string, List<string>>();
        Dictionary<string, string> DicSizes = new Dictionary<string, string>();
        Dictionary<string, string> DicPath = new Dictionary<string, string>();

        /// <summary>
        /// Same shape as the dictionaries above, but for poem files lying directly in a reciter
        /// folder, keyed by the file name before its first dot.
        /// </summary>
        Dictionary<string, List<string>> DicQariQaseadNew = new Dictionary<string, List<string>>();
        Dictionary<string, string> DicSizesNew = new Dictionary<string, string>();
        Dictionary<string, string> DicPathNew = new Dictionary<string, string>();
        /// <summary>
        /// Bound as the list's source, so the Remove in the tap handler also drops the row from the
        /// view.
        /// </summary>
        ObservableCollection<VoiceTag> VoiceTagsList = new ObservableCollection<VoiceTag>();

        public ManageVoices(string title)
        {
            InitializeComponent();
            Title = title;

            VoiceListView.ItemTapped += VoiceListView_ItemTappedAsync;
            Device.BeginInvokeOnMainThread(async () =>
            {
                string[] dirs = null;
                try
                {
                    // A missing audio folder or one with no subfolders returns quietly, leaving
                    // the list empty and showing no alert.
                    if (!Directory.Exists(Vars.MP3Path)) return;
                    dirs = Directory.GetDirectories(Vars.MP3Path);
                    if (dirs.Length == 0) return;
                }
                catch { await DisplayAlert("", "تعذّر الوصول إلى الملفات الصوتية", "موافق"); return; }


                try
                {
                    string QariEng = "";
                    string sub = "";
                    double size = 0;
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        QariEng = new DirectoryInfo(dirs[i]).Name;
                        // Top-level folders whose names start with "Moton", or that name no known
                        // reciter, are not reciter folders and are left out of the list.
                        if (QariEng.StartsWith("Moton") || !Vars.ListQariEnglish.Contains(QariEng)) continue;

                        var fileList = new DirectoryInfo(dirs[i]).GetFiles();
                        var dirsList = Directory.GetDirectories(dirs[i]);
                        if (dirsList.Length == 0 && fileList.Length == 0) continue;
                        string key = "";
                        for (int j = 0; j < dirsList.Length; j++)
                        {
                            // Subfolders whose names start with "Duration" are not poems and are
                            // skipped.
                            if (new DirectoryInfo(dirsList[j]).Name.StartsWith("Duration")) continue;
                            // DirSize counts only files directly inside the folder, so a poem
                            // folder holding nothing but nested folders measures 0 and is skipped.
                            size = DirSize(new DirectoryInfo(dirsList[j]));

                            if (size == 0) continue;


                            sub = new DirectoryInfo(dirsList[j]).Name;
                            // Only folder names in the English poem list are kept, which later
                            // lets LoadDataNew find their Arabic names by index.
                            if (!Vars.ListQaseadEnglishAll.Contains(sub)) continue;
                            if (!DicQariQasead.ContainsKey(QariEng))
                                DicQariQasead.Add(QariEng, new List<string>());
                            DicQariQasead[QariEng].Add(sub);


                            key = QariEng + "," + sub;
                            if (!DicSizes.ContainsKey(key)) DicSizes.Add(key, "");
                            // Folder sizes use decimal megabytes with two places, e.g. 2,500,000
                            // bytes gives "2.50 MB".
                            DicSizes[key] = (size / 1000000.0).ToString("0.00") + " MB";


                            if (!DicPath.ContainsKey(key)) DicPath.Add(key, "");
                            DicPath[key] = dirsList[j];
                        }

                        for (int k = 0; k < fileList.Length; k++)
                        {
                            size = fileList[k].Length;
                            if (size == 0) continue;


                            // The poem key is the file name up to its first dot, e.g. "Burda.mp3"
                            // gives "Burda"; a file of no entry in the English poem list is left out.
                            sub = fileList[k].Name.Split('.')[0];
                            if (!Vars.ListQaseadEnglishAll.Contains(sub)) continue;
                            if (!DicQariQaseadNew.ContainsKey(QariEng))
                                DicQariQaseadNew.Add(QariEng, new List<string>());
                            DicQariQaseadNew[QariEng].Add(sub);


                            key = QariEng + "," + sub;
                            if (!DicSizesNew.ContainsKey(key)) DicSizesNew.Add(key, "");
                            // File sizes keep one place, so the same 2,500,000 bytes shows as "2.5
                            // MB".
                            DicSizesNew[key] = (size / 1000000.0).ToString("0.0") + " MB";


                            if (!DicPathNew.ContainsKey(key)) DicPathNew.Add(key, "");
                            DicPathNew[key] = fileList[k].FullName;
                        }
                    }


                    // Runs only after the whole scan; any exception during the scan lands in the
                    // empty catch below, skipping this call, so ItemsSource is never set.
                    LoadDataNew(0);

                }
                catch { }
            });


        }


        private async void VoiceListView_ItemTappedAsync(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var itemSelected = (VoiceTag)e.Item;
                // The delete goes ahead only when the user confirms.
                bool del = await DisplayAlert("تحذير قبل الحذف", "هل تود حذف ملف " + itemSelected.text1 + " " + itemSelected.text2, "موافق", "الغاء");
                if (!del) return;


                // text4 holds the path of a single file, or of a poem folder deleted with all its
                // contents.
                if (File.Exists(itemSelected.text4))
                    File.Delete(itemSelected.text4);
                else
                    Directory.Delete(itemSelected.text4, true);
                await DisplayAlert("", "تم الحذف بنجاح", "موافق");
                // Reached only if the delete did not throw, so a failed delete shows the error
                // alert and keeps the row; the scan dictionaries are left unchanged.
                VoiceTagsList.Remove(itemSelected);

            }
            catch (Exception) { await DisplayAlert("", "تعذّر الحذف", "موافق"); }
        }
        private async void LoadDataNew(int y)
        {
            string font = "";
            try
            {
                // A blank saved font leaves font empty; only an exception from the lookup falls
                // back to the third entry of Vars.ListFonts.
                string ff = SharedPrefrence.getFont();
                if (!String.IsNullOrWhiteSpace(ff))
                    font = ff;
            }
            catch
            {
                font = Vars.ListFonts[2];
            }

            foreach (var keyval in DicQariQasead)
                keyval.Value.ForEach((it) =>
                {
                    VoiceTagsList.Add(new VoiceTag()
                    {
                        text1 = Vars.ListQariArabic[Vars.ListQariEnglish.IndexOf(keyval.Key)],
                        text2 = Vars.ListQaseadArabicAll[Vars.ListQaseadEnglishAll.IndexOf(it)],
                        text3 = DicSizes[keyval.Key + "," + it],
                        text4 = DicPath[keyval.Key + "," + it],
                        fonttext = font
                    });
                });


            foreach (var keyval in DicQariQaseadNew)
                keyval.Value.ForEach((it) =>
                {
                    VoiceTagsList.Add(new VoiceTag()
                    {
                        text1 = Vars.ListQariArabic[Vars.ListQariEnglish.IndexOf(keyval.Key)],
                        text2 = Vars.ListQaseadArabicAll[Vars.ListQaseadEnglishAll.IndexOf(it)],
                        text3 = DicSizesNew[keyval.Key + "," + it],
                        text4 = DicPathNew[keyval.Key + "," + it],
                        fonttext = font
                    });
                });
            VoiceListView.ItemsSource = VoiceTagsList;
        }
        /// <summary>
        /// Sums the lengths of the folder's own files without descending into subfolders; an empty
        /// folder gives 0.
        /// </summary>
        public static long DirSize(DirectoryInfo d)
        {
            long size = 0;

            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                size += fi.Length;
            }

            return size;
        }

    }
}
