/*
 * Sets up the start master-detail page: on UWP its menu pops over the detail, and it hides the
 * navigation bar of an enclosing NavigationPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#nullable disable
namespace MotonQasida.StartPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartMasterPage : MasterDetailPage
    {
        public StartMasterPage()
        {
            this.InitializeComponent();
            if (Device.RuntimePlatform == Device.UWP)
                this.MasterBehavior = MasterBehavior.Popover;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
