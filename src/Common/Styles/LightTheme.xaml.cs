using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Common.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            // Same keys as DarkTheme, with the light values.
            InitializeComponent();
        }
    }
}
