/*
 * Code-behind for a Xamarin.Forms view whose layout is XAML compiled at build time.
 */
using MotonQasida.Titles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MotonQasida.Titles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : ContentView
    {
        public SearchView()
        {
            // Builds the XAML layout; named child elements stay null until this runs.
            InitializeComponent();
        }
    }
}
