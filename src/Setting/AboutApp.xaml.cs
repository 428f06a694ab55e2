/*
 * Shows the about text in one label. It reads AboutApp.txt through Manage.FileReader unless
 * GlobalVars.Vars.LoadFromEmbeddedRes is set, and uses the assembly's embedded copy when that flag
 * is set or the read throws.
 */
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#nullable disable
namespace MotonQasida.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutApp : ContentPage
    {
        public AboutApp(string title)
        {
            this.InitializeComponent();
            this.Title = title;
            string text = "";
            bool readFailed = false;
            try
            {
                if (!GlobalVars.Vars.LoadFromEmbeddedRes)
                    text = Manage.FileReader.ReadTextFilesAsText("AboutApp.txt");
            }
            catch
            {
                readFailed = true;
            }
            // Either condition alone selects the embedded resource, so a failed file read still
            // yields text.
            if (GlobalVars.Vars.LoadFromEmbeddedRes | readFailed)
            {
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(typeof (AboutApp).GetTypeInfo().Assembly.GetManifestResourceStream(GlobalVars.Vars.NameSpaceStr + ".TextFiles.AboutApp.txt")))
                    text = streamReader.ReadToEnd();
            }
            this.lbl.FontSize = 20;
            this.lbl.Text = text;
            GlobalVars.Functions.SetFont(this.lbl);
        }
    }
}
