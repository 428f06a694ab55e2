/*
 * Sets up a master-detail page whose menu pops over the detail on UWP, and which hides the
 * navigation bar when shown inside a NavigationPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#nullable disable
namespace MotonQasida.StartPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllMotonMasterPage : MasterDetailPage
    {
        public AllMotonMasterPage()
        {
            this.InitializeComponent();
            if (Device.RuntimePlatform == Device.UWP)
                this.MasterBehavior = MasterBehavior.Popover;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
