/*
 * Builds the navigation drawer's list of categories as expandable rows and keeps three things in
 * step: which row is expanded, which categories and entries are hidden, and which entries are
 * favorites. RowCommandMethod expands one row at a time and fills it through AddMoton, and it
 * records that row in selectedtag. FavoriteCommandMethod and ChildListViewItemClicked then work on
 * selectedtag, so a row must be expanded before they run. Every visible change swaps the changed
 * row or child for a CopyMe copy, so the ObservableCollection raises a replace notification. The
 * hidden and favorite lists are saved through SharedPrefrence after each change.
 */
using MotonQasida.GlobalVars;
using MotonQasida.Manage;
using MotonQasida.Tags;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MotonQasida.Setting
{
    public class ListViewModel
    {
        /// <summary>
        /// Drawer page. Its Load flag is set around each update, and its Parent is cast to
        /// MasterDetailPage to close the drawer.
        /// </summary>
        private MinimizeMainScreen navdrawer;
        public ObservableCollection<DrawerRightTag> SearchTagsList { get; set; }
        /// <summary>
        /// Font file name given to every row and child.
        /// </summary>
        string font = "";
        /// <summary>
        /// Category row that is expanded now, or the one acted on last; it is re-pointed each time
        /// its row is replaced by a copy.
        /// </summary>
        DrawerRightTag selectedtag;
        /// <summary>
        /// English name of the row that was clicked before, so collapsing it can refresh that row.
        /// </summary>
        string LastClicked = "";
        /// <summary>
        /// Names of hidden categories and entries, loaded once. This object keeps it in memory, as
        /// Vars.listHiddenMoton that the start page and the drawer read, and writes it back after
        /// each change.
        /// </summary>
        List<string> listMoton = Vars.listHiddenMoton = SharedPrefrence.GetHiddenMoton();
        /// <summary>
        /// English names of favorite entries; FavoriteCommandMethod changes it and saves it.
        /// </summary>
        List<string> ListFavorite = SharedPrefrence.GetFavoriteMoton();

        public ListViewModel(MinimizeMainScreen navdrawer)
        {
            this.navdrawer = navdrawer;
            font = "AlMamoun2015.ttf";
            SearchTagsList = new ObservableCollection<DrawerRightTag>();
            // ListMotonArabic and ListMotonEnglish are paired by index, so the English list must
            // be at least as long as the Arabic one.
            for (var c = 0; c < Vars.ListMotonArabic.Count; c++)
            {
                DrawerRightTag sList = new DrawerRightTag();
                // A category is checked unless its English name is in the hidden list; hidden rows
                // are drawn at half opacity.
                sList.Checked = !listMoton.Contains(Vars.ListMotonEnglish[c]);
                sList.opacity = listMoton.Contains(Vars.ListMotonEnglish[c]) ? 0.5 : 1;
                sList.ChkShow = true;
                sList.ArabicStr = Vars.ListMotonArabic[c];
                sList.EnglishStr = Vars.ListMotonEnglish[c];
                sList.fonttext = font;
                sList.ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media." + Application.Current.Resources["arrowdownpng"], typeof(ListViewModel).GetTypeInfo().Assembly);
                // Each row's command passes its English name, so RowCommandMethod can find that
                // row again even after it has been replaced by a copy.
                sList.evenhandler = new Command(async () => await RowCommandMethod(sList.EnglishStr));
                SearchTagsList.Add(sList);
            }
        }

        /// <summary>
        /// Copies are used to replace items by index; the copy keeps the same command and image
        /// objects and copies each child too.
        /// </summary>
        DrawerRightTag CopyMe(DrawerRightTag from)
        {
            var newme = new DrawerRightTag
            {
                Checked = from.Checked,
                opacity = from.opacity,
                ChkShow = from.ChkShow,
                ArabicStr = from.ArabicStr,
                EnglishStr = from.EnglishStr,
                fonttext = from.fonttext,
                ImageArrow = from.ImageArrow,
                evenhandler = from.evenhandler,
            };
            for (var i = 0; i < from.Count; i++)
                newme.Add(CopyMe(from[i]));
            return newme;
        }

        MainIconsTag CopyMe(MainIconsTag from)
        {
            var newme = new MainIconsTag
            {
                Checked = from.Checked,
                opacity = from.opacity,
                ChkShow = from.ChkShow,
                ArabicStr = from.ArabicStr,
                EnglishStr = from.EnglishStr,
                fonttext = from.fonttext,
                IconEvent = from.IconEvent,
                IconSource = from.IconSource,
            };
            return newme;
        }

        /// <summary>
        /// Toggles the favorite state of one child of the expanded row, found by its English name.
        /// Inside the Favorite category, the toggle removes the entry from both the list and the
        /// favorites. Elsewhere, it switches the icon between the plain and clicked image.
        /// </summary>
        public async Task FavoriteCommandMethod(object obj)
        {
            var selectedloc = selectedtag.Where((it) => it.EnglishStr == obj.ToString()).FirstOrDefault();
            if (selectedtag.EnglishStr == "Favorite")
            {
                ListFavorite.Remove(selectedloc.EnglishStr);
                selectedtag.Remove(selectedloc);
            }
            else if (ListFavorite.Contains(selectedloc.EnglishStr))
            {
                selectedloc.IconSource = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.favorite.png", typeof(ListViewModel).GetTypeInfo().Assembly);
                ListFavorite.Remove(selectedloc.EnglishStr);
                selectedtag[selectedtag.IndexOf(selectedloc)] = CopyMe(selectedloc);
            }
            else
            {
                selectedloc.IconSource = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.favoriteclicked1.png", typeof(ListViewModel).GetTypeInfo().Assembly);
                ListFavorite.Add(selectedloc.EnglishStr);
                selectedtag[selectedtag.IndexOf(selectedloc)] = CopyMe(selectedloc);
            }
            SharedPrefrence.SetFavoriteMoton(ListFavorite);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Closes the drawer and asks the start page to toggle its show/hide mode.
        /// </summary>
        public async Task ShowHideCommandMethod(object obj)
        {
            try
            {
                ((MasterDetailPage)navdrawer.Parent).IsPresented = false;
                ((AppStartPage)((NavigationPage)((MasterDetailPage)navdrawer.Parent).Detail).CurrentPage).ShowHide(true);
                await Task.CompletedTask;
            }
            catch
            {
                // Any exception from the casts or the call above lands here; the drawer then
                // toggles its own checkbox column instead.
                var showHide = SearchTagsList.Where((it) => it.EnglishStr == "ShowHide").FirstOrDefault();
                var show = showHide.ArabicStr.Contains("اخفاء");
                // The row is relabelled first, so the copy the loop puts in the list carries the
                // new word.
                if (show)
                    showHide.ArabicStr = showHide.ArabicStr.Replace("اخفاء", "اظهار");
                else
                    showHide.ArabicStr = showHide.ArabicStr.Replace("اظهار", "اخفاء");
                // Every row and every child gets the same ChkShow value and is replaced by a copy.
                for (var mainFor = 0; mainFor < SearchTagsList.Count; mainFor++)
                {
                    SearchTagsList[mainFor].ChkShow = show;
                    SearchTagsList[mainFor] = CopyMe(SearchTagsList[mainFor]);
                    for (var childFor = 0; childFor < SearchTagsList[mainFor].Count; childFor++)
                    {
                        SearchTagsList[mainFor][childFor].ChkShow = show;
                        SearchTagsList[mainFor][childFor] = CopyMe(SearchTagsList[mainFor][childFor]);
                    }
                }

                // The loop put copies in the list; selectedtag names the copy of the expanded
                // category again.
                selectedtag = SearchTagsList.FirstOrDefault(it => it.EnglishStr == selectedtag?.EnglishStr);
                await Task.CompletedTask;
            }

        }

        /// <summary>
        /// Expands the clicked row if it has no children; otherwise the else branch clears it, so a
        /// second click collapses it. All other rows are collapsed in the same pass.
        /// </summary>
        public async Task RowCommandMethod(object obj)
        {
            var selected = obj.ToString();
            navdrawer.Load = true;
            for (var x = 0; x < SearchTagsList.Count; x++)
            {
                // Example: clicking a collapsed row X expands it. Clicking X again finds Count
                // above zero, so X is cleared and, being LastClicked, is refreshed with a copy.
                if (SearchTagsList[x].EnglishStr == selected && SearchTagsList[x].Count == 0)
                {
                    if (SearchTagsList[x].EnglishStr == "Setting")
                    {
                        selectedtag = SearchTagsList[x];
                        ((MasterDetailPage)navdrawer.Parent).IsPresented = false;
                        // The Setting row gets no children; the drawer closes and the settings
                        // page is pushed without awaiting.
                        Application.Current.MainPage.Navigation.PushAsync(new SettingPage());
                    }
                    else
                    {
                        SearchTagsList[x].ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media." + Application.Current.Resources["arrowuppng"], typeof(ListViewModel).GetTypeInfo().Assembly);
                        SearchTagsList[x] = CopyMe(SearchTagsList[x]);
                        // Favorite children come from the saved favorites, keeping only names
                        // found in ListQaseadEnglish. The Arabic name is taken at the same index.
                        if (SearchTagsList[x].EnglishStr == "Favorite")
                        {
                            var qasidE = new List<string>();
                            var qasidA = new List<string>();
                            ListFavorite.ForEach(it =>
                            {
                                if (Vars.ListQaseadEnglish.Contains(it))
                                {
                                    qasidE.Add(it);
                                    qasidA.Add(Vars.ListQaseadArabic[Vars.ListQaseadEnglish.IndexOf(it)]);
                                }
                            });
                            AddMoton(x, qasidE, qasidA);
                        }
                        else
                            AddMoton(x, Vars.DicListMotonEnglish[selected], Vars.DicListMotonArabic[selected]);
                        selectedtag = SearchTagsList[x];
                    }
                }
                else
                {
                    SearchTagsList[x].Clear();
                    if (SearchTagsList[x].EnglishStr != "Setting" && SearchTagsList[x].EnglishStr != "ShowHide")
                        SearchTagsList[x].ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media." + Application.Current.Resources["arrowdownpng"], typeof(ListViewModel).GetTypeInfo().Assembly);

                    // Only the row that was expanded before is replaced by a copy; other rows are
                    // cleared in place.
                    if (LastClicked == SearchTagsList[x].EnglishStr)
                        SearchTagsList[x] = CopyMe(SearchTagsList[x]);
                }
            }
            LastClicked = selected;
            navdrawer.Load = false;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Adds one child per English name; listmotonA must be paired with listmotonE by index.
        /// </summary>
        void AddMoton(int i, List<string> listmotonE, List<string> listmotonA)
        {
            for (var x = 0; x < listmotonE.Count; x++)
            {
                var ename = listmotonE[x];
                // A child inherits the row's ChkShow. It is checked unless hidden, and uses
                // favoriteclicked1.png when it is a favorite and favorite.png otherwise.
                SearchTagsList[i].Add(new MainIconsTag
                {
                    Checked = !listMoton.Contains(ename),
                    ChkShow = SearchTagsList[i].ChkShow,
                    opacity = listMoton.Contains(ename) ? 0.5 : 1,
                    ArabicStr = listmotonA[x],
                    EnglishStr = ename,
                    IconSource = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.favorite" + (ListFavorite.Contains(ename) ? "clicked1" : "") + ".png", typeof(ListViewModel).GetTypeInfo().Assembly),
                    IconEvent = new Command(async () => await FavoriteCommandMethod(ename)),
                    fonttext = font
                });
            }
        }

        /// <summary>
        /// Applies a category checkbox change to the row, to the hidden list and to all of the
        /// category's entries.
        /// </summary>
        public void ParentListViewItemClicked(string EnglishStr, bool Checked)
        {
            navdrawer.Load = true;
            selectedtag = SearchTagsList.Where((it) => it.EnglishStr == EnglishStr).FirstOrDefault();
            selectedtag.Checked = Checked;
            selectedtag.opacity = Checked ? 1 : 0.5;
            // Adding can create duplicate names; RemoveAll drops every copy.
            if (!Checked)
                listMoton.Add(EnglishStr);
            else if (listMoton.Contains(EnglishStr))
                listMoton.RemoveAll(it => it == EnglishStr);
            var index = SearchTagsList.IndexOf(selectedtag);
            SearchTagsList[index] = CopyMe(selectedtag);
            selectedtag = SearchTagsList[index];
            try
            {
                // A name with no dictionary entry throws here, and the empty catch ignores it.
                if (!Checked)
                    listMoton.AddRange(Vars.DicListMotonEnglish[EnglishStr]);
                else
                    Vars.DicListMotonEnglish[EnglishStr].ForEach(it => { try { listMoton.RemoveAll(it1 => it1 == it); } catch { } });
            }
            catch
            { }

            // A collapsed row is expanded, and its new children read the updated hidden list.
            // RowCommandMethod has no pending await, so it finishes before this method goes on.
            if (selectedtag.Count == 0)
                RowCommandMethod(EnglishStr);
            else
                for (var x = 0; x < SearchTagsList[index].Count; x++)
                {
                    navdrawer.Load = true;
                    SearchTagsList[index][x].Checked = Checked;
                    SearchTagsList[index][x].opacity = Checked ? 1 : 0.5;
                    SearchTagsList[index][x] = CopyMe(SearchTagsList[index][x]);
                }
            SharedPrefrence.SetHiddenMoton(listMoton);
            navdrawer.Load = false;
        }

        /// <summary>
        /// Applies a child checkbox change within the row named by selectedtag, which must be in
        /// the list, or IndexOf returns -1 and indexing throws.
        /// </summary>
        public void ChildListViewItemClicked(string EnglishStr, bool Checked)
        {
            var selectedRowIndex = SearchTagsList.IndexOf(selectedtag);
            // Checking a child of an unchecked category re-checks the category. Example: with
            // hidden [A, B, P], checking A leaves [B].
            if (Checked && !SearchTagsList[selectedRowIndex].Checked)
            {
                SearchTagsList[selectedRowIndex].Checked = true;
                SearchTagsList[selectedRowIndex].opacity = 1;
                SearchTagsList[selectedRowIndex] = CopyMe(SearchTagsList[selectedRowIndex]);
                listMoton.RemoveAll(it => it == SearchTagsList[selectedRowIndex].EnglishStr);
            }
            var selected = SearchTagsList[selectedRowIndex].Where((it) => it.EnglishStr == EnglishStr).FirstOrDefault();
            selected.Checked = Checked;
            selected.opacity = Checked ? 1 : 0.5;
            if (!Checked)
                listMoton.Add(EnglishStr);
            else if (listMoton.Contains(EnglishStr))
                listMoton.RemoveAll(it => it == EnglishStr);
            SearchTagsList[selectedRowIndex][SearchTagsList[selectedRowIndex].IndexOf(selected)] = CopyMe(selected);
            if (!Checked)
            {
                // Unchecking the last checked child also unchecks and hides its category. Example:
                // children A and B, uncheck A, then uncheck B, and the hidden list becomes [A, B,
                // P].
                if (SearchTagsList[selectedRowIndex].All(it => !it.Checked))
                {
                    SearchTagsList[selectedRowIndex].Checked = false;
                    SearchTagsList[selectedRowIndex].opacity = 0.5;
                    SearchTagsList[selectedRowIndex] = CopyMe(SearchTagsList[selectedRowIndex]);
                    listMoton.Add(SearchTagsList[selectedRowIndex].EnglishStr);
                }
            }
            selectedtag = SearchTagsList[selectedRowIndex];
            SharedPrefrence.SetHiddenMoton(listMoton);
        }

        /// <summary>
        /// A tap on a child flips its current checked state.
        /// </summary>
        public void ListViewItemClicked(MainIconsTag maintag)
        {
            navdrawer.Load = true;
            ChildListViewItemClicked(maintag.EnglishStr, !maintag.Checked);
            navdrawer.Load = false;
        }
    }
}
