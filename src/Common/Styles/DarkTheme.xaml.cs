/*
 * Backs a XAML resource dictionary that is compiled at build time, and loads its XAML-defined
 * resources on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Common.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
