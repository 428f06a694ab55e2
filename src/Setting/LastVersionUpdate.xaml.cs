/*
 * Shows update notes on a page. The text comes from LastUpdate.txt through the file reader, or
 * from the embedded resource when that read throws or returns blank text. The toolbar handler asks
 * whether to share only the first update section or the whole text, then passes the chosen text to
 * ShareText, which opens the platform share sheet.
 */
using MotonQasida.GlobalVars;
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LastVersionUpdate : ContentPage
    {
        /// <summary>
        /// Set by the constructor and read later by the toolbar handler.
        /// </summary>
        string text = "";
        public LastVersionUpdate(string title = "آخر التحديثات")
        {
            InitializeComponent();
            this.Title = title;
            bool error = false;
            try
            {
                text = Manage.FileReader.ReadTextFilesAsText("LastUpdate.txt");
            }
            catch { error = true; }
            if (error || string.IsNullOrWhiteSpace(text))
            {
                using (var stream = new StreamReader(this.GetType().GetTypeInfo().Assembly.
                    GetManifestResourceStream(Vars.NameSpaceStr + ".TextFiles.LastUpdate.txt")))
                {
                    text = stream.ReadToEnd();
                }
            }
            lbl.FontSize = 20;
            lbl.Text = text;
            Functions.SetFont(lbl);
        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (await this.DisplayAlert("", "مشاركة آخر تحديث؟", "آخر تحديث", "الجميع"))
            {
                // Splits only on the platform newline, so a file with other line endings stays one
                // line.
                string[] lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                string newText = "";
                bool copying = false;
                for (int i = 0; i < lines.Length; i++)
                {
                    // Copying starts at the first line with this prefix and stops before the next
                    // one, so lines A, prefix1, B, prefix2 give prefix1, B; with no such line,
                    // only the suffix is shared.
                    if (lines[i].StartsWith("تحديث"))
                    {
                        if (copying) break;
                        copying = true;
                    }
                    if (copying) newText += lines[i] + Environment.NewLine;
                }
                newText += "تطبيق مُيَسّر المتون";
                ShareText(newText);
            }
            else
            {
                ShareText(text);
            }
        }
        public async System.Threading.Tasks.Task ShareText(string text)
        {
            // Any failure while sharing is ignored.
            try
            {
                await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                {
                    Text = text,
                    Title = "مشاركة التحديث"
                });
            }
            catch { }
        }
    }
}
