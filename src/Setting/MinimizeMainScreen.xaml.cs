using MotonQasida.GlobalVars;
using MotonQasida.Tags;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MotonQasida.Setting
{
    /// <summary> Settings Options - Minimize Main Screen </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MinimizeMainScreen : ContentPage
    {
        /// <summary>
        /// Page and view model hold each other: the view model receives this page in its
        /// constructor.
        /// </summary>
        private ListViewModel listmodel;
        public bool Load = true;

        public MinimizeMainScreen(String title)
        {
            InitializeComponent();

            // Tells other screens the main view must be rebuilt after these settings change.
            Vars.ReloadView = true;

            this.Title = title;
            listmodel = new ListViewModel(this); // Create new instance for ViewModel class                                 
            BindingContext = listmodel; // Set ViewModel class instance as Binding Context

            listView.ItemSelected += OnItemSelected;

            // Checkbox bindings fire CheckedChanged while the list is first populated; handlers
            // ignore events until Load is false, so only user ticks reach the view model. A row
            // built later binds IsChecked before ClassId, so its first event has no ClassId and
            // is skipped as well.
            Load = false;

        }



        /// <summary> Parent - Checked Changed </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // ClassId carries the row's EnglishStr; rows without it are skipped since the view
            // model keys items by that string.
            if (Load == false && sender != null && ((CheckBox)sender).ClassId != null)
            {
                try
                {
                    CheckBox c = (CheckBox)sender;
                    String EnglishStr = c.ClassId;
                    listmodel.ParentListViewItemClicked(EnglishStr, c.IsChecked);
                }
                catch { }
            }
        }

        /// <summary> Child - Checked Changed </summary>
        private void CheckBox_CheckedChanged_1(object sender, CheckedChangedEventArgs e)
        {

            if (Load == false && sender != null && ((CheckBox)sender).ClassId != null)
            {
                try
                {
                    CheckBox c = (CheckBox)sender;
                    String EnglishStr = c.ClassId;
                    listmodel.ChildListViewItemClicked(EnglishStr, c.IsChecked);
                }
                catch { }
            }
        }

        /// <summary> Item Selected </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainIconsTag;
            if (item != null)
            {
                listmodel.ListViewItemClicked(item);
                // Clearing the selection lets the same row be tapped again; this re-raises
                // ItemSelected with a null item, which the null check skips.
                listView.SelectedItem = null;
            }

        }

    }
}
