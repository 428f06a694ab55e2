/*
 * Builds and drives the grouped list in a navigation drawer. The list has one expandable group per
 * visible text, a Favorite group at the top while favourites exist, and fixed Setting and ShowHide
 * rows at the end. Tapping a row runs RowCommandMethod, which keeps at most one group open by
 * clearing every other group, and fills the tapped group with child rows built by AddMoton. Each
 * child's icon runs FavoriteCommandMethod, which toggles the name in ListFavorite, saves the list
 * through SharedPrefrence and adds or removes the Favorite group. Rows are swapped for CopyMe
 * copies so the bound ObservableCollection reports a replacement and the list redraws them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using MotonQasida.Manage;
using MotonQasida.Tags;
using MotonQasida.Setting;
using System.Collections.ObjectModel;
using System.IO.Compression;
using MotonQasida.GlobalVars;

namespace MotonQasida
{
    public class ListViewModel 
    {
        private NavigationDrawer navdrawer;
        public ObservableCollection<DrawerRightTag> SearchTagsList { get; set; }
        string font = "";
        /// <summary>
        /// The group opened most recently, or the Setting row. FavoriteCommandMethod looks up
        /// tapped icons in it, and RowCommandMethod scrolls to it.
        /// </summary>
        private DrawerRightTag selectedtag;
        /// <summary>
        /// English name of the previous tap. RowCommandMethod uses it to decide which closed row
        /// also needs a redraw.
        /// </summary>
        private string LastClicked = "";
        /// <summary>
        /// Loaded once, by a field initializer that runs before the constructor body. After that it
        /// is changed in memory and written back in FavoriteCommandMethod.
        /// </summary>
        private List<string> ListFavorite { get; set; } = SharedPrefrence.GetFavoriteMoton();

        public ListViewModel(NavigationDrawer navdrawer)
        {
            this.navdrawer = navdrawer;
            font = "AlMamoun2015.ttf";
            SearchTagsList = new ObservableCollection<DrawerRightTag>();
            
            // Runs while the list is still empty. With favourites it inserts the Favorite group at
            // index 0. With none, FirstOrDefault yields null and Remove(null) finds nothing to
            // remove.
            AddRemoveFavoriteButton();
            // The loop walks ListMotonArabic by index and reads ListMotonEnglish at the same
            // index, so the two lists must be parallel. The English name decides whether a text is
            // hidden.
            for (int i = 0; i < Vars.ListMotonArabic.Count; i++)
            {
                if (!Vars.listHiddenMoton.Contains(Vars.ListMotonEnglish[i]))
                {
                    DrawerRightTag sList = new DrawerRightTag();
                    sList.ChkShow = false;
                    sList.ArabicStr = Vars.ListMotonArabic[i];
                    sList.EnglishStr = Vars.ListMotonEnglish[i];
                    sList.fonttext = font;
                    sList.ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media." + Application.Current.Resources["arrowdownpng"]);
                    // The English name captured here is the key that RowCommandMethod matches
                    // against EnglishStr.
                    sList.evenhandler = new Command(async () => await RowCommandMethod(sList.EnglishStr));                    
                    SearchTagsList.Add(sList);
                }                
            }
            
            // Setting and ShowHide use fixed icons chosen by theme; for example, dark mode gives
            // .Images.media.img_setting4_Dark.png. The collapse code in RowCommandMethod skips
            // these two rows, so their icons are never replaced by arrows.
            SearchTagsList.Add(
                        new DrawerRightTag
                        {                            
                            ChkShow = false,
                            ArabicStr = "الضبط",
                            EnglishStr = "Setting",
                            fonttext = font,                            
                            ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.img_setting4" + (SharedPrefrence
                            .getLightDarkMode() ? "_Dark": "") + ".png"),
                            evenhandler = new Command(async () => await RowCommandMethod("Setting"))
                        });
            SearchTagsList.Add(
                        new DrawerRightTag
                        {
                            ChkShow = false,
                            ArabicStr = "تخصيص الشاشة",
                            EnglishStr = "ShowHide",
                            fonttext = font,
                            ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.ShowHide" + (SharedPrefrence
                            .getLightDarkMode() ? "_Dark" : "") + ".png"),
                            evenhandler = new Command(async () => await ShowHideCommandMethod("ShowHide"))
                        });
        }

        /// <summary>
        /// Keeps the Favorite group in step with ListFavorite. It removes the group when the list
        /// is empty and inserts it at index 0 when favourites exist but the group is missing. A
        /// group that is present while favourites exist is left untouched, so its open children are
        /// not rebuilt here.
        /// </summary>
        void AddRemoveFavoriteButton()
        {
            if (ListFavorite.Count == 0)
            {
                SearchTagsList.Remove(SearchTagsList.FirstOrDefault(it => it.EnglishStr == "Favorite"));
            }
            else if (SearchTagsList.FirstOrDefault(it => it.EnglishStr

            == "Favorite") == null
                                    
                )
                SearchTagsList.Insert(0, new DrawerRightTag
                {
                    ChkShow = false,
                    ArabicStr = "المتون المفضلة",
                    EnglishStr = "Favorite",
                    fonttext = font,
                    ImageArrow = ImageSource
                    .FromResource(Vars.NameSpaceStr + ".Images.media."
                    + Application.Current.Resources["arrowdownpng"]),
                    evenhandler = new Command
                    (async () => await RowCommandMethod("Favorite"))
                });
        }

        /// <summary>
        /// Builds a new group with the same property values, sharing the same command and image
        /// objects, and recursively copies each child. The copy can then replace the original in
        /// its collection, which triggers a redraw.
        /// </summary>
        DrawerRightTag CopyMe(DrawerRightTag from)
        {
            var To = new DrawerRightTag
            {
                ChkShow = from.ChkShow,
                ArabicStr = from.ArabicStr,
                EnglishStr = from.EnglishStr,
                fonttext = from.fonttext,
                ImageArrow = from.ImageArrow,
                evenhandler = from.evenhandler
            };
            for (int i = 0; i < from.Count; i++) To.Add(CopyMe(from[i]));
            return To;
        }
        /// <summary>
        /// Copies a child row's values into a new object; unlike a group, it has no children to
        /// copy.
        /// </summary>
        MainIconsTag CopyMe(MainIconsTag from)
        {
            var To = new MainIconsTag
            {
                ChkShow = from.ChkShow,
                ArabicStr = from.ArabicStr,
                EnglishStr = from.EnglishStr,
                fonttext = from.fonttext,
                IconEvent = from.IconEvent,
                IconSource = from.IconSource
            };
            return To;
        }
        /// <summary>
        /// obj is the English name captured by the child's IconEvent. The child is looked up in
        /// selectedtag, the group RowCommandMethod opened last. Inside the Favorite group, a tap
        /// removes both the favourite and its row. Elsewhere it toggles membership and swaps the
        /// icon; for example, adding a favourite in light mode shows favoriteclicked1.png. Any
        /// exception ends the method silently.
        /// </summary>
        public async Task FavoriteCommandMethod(object obj)
        {
            try
            {
                var favoriteobj = selectedtag.FirstOrDefault(it => it.EnglishStr == obj.ToString()) as MainIconsTag;
                if (selectedtag.EnglishStr == "Favorite")
                {
                    ListFavorite.Remove(favoriteobj.EnglishStr);
                    selectedtag.Remove(favoriteobj);
                }
                else if (ListFavorite.Contains(favoriteobj.EnglishStr))
                {
                    favoriteobj.IconSource = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.favorite" + (SharedPrefrence.getLightDarkMode() ? "_Dark" : "") + ".png");
                    ListFavorite.Remove(favoriteobj.EnglishStr);                    
                    // Replacing the child with a copy raises a Replace notification, so the row
                    // redraws with its new icon.
                    selectedtag[selectedtag.IndexOf(favoriteobj)] = CopyMe(favoriteobj);                    
                }
                else
                {
                    favoriteobj.IconSource = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.favoriteclicked1" + (SharedPrefrence
                            .getLightDarkMode() ? "_Dark" : "") + ".png");
                    ListFavorite.Add(favoriteobj.EnglishStr);
                    selectedtag[selectedtag.IndexOf(favoriteobj)] = CopyMe(favoriteobj);                    
                }
                // Saving and then calling AddRemoveFavoriteButton must follow every change.
                // Removing the last favourite drops the Favorite group from the drawer, and adding
                // the first one inserts it at the top.
                SharedPrefrence.SetFavoriteMoton(ListFavorite);
                AddRemoveFavoriteButton();
            }
            catch { }
            await Task.CompletedTask;
        }
        /// <summary>
        /// obj is not used. Unlike the Setting branch of RowCommandMethod, this does not close the
        /// drawer before pushing the page.
        /// </summary>
        public async Task ShowHideCommandMethod(object obj)
        {
            {
                // The tap opens the home screen customisation page, with or without favourites.
                try
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MinimizeMainScreen("تخصيص الشاشة"));
                }
                catch { }
            }
            await Task.CompletedTask;
         }
        /// <summary>
        /// obj is the English name of the tapped row, and every row is visited once. The tapped row
        /// opens if it is empty or closes if it is open. Every other row is cleared and given the
        /// down arrow, so at most one group is open afterwards. The row named by LastClicked is
        /// also replaced with a copy when closed, so it redraws.
        /// </summary>
        public async Task RowCommandMethod(object obj)
        {
            try
            {
                string tag = obj.ToString();
                for (int i = 0; i < SearchTagsList.Count; i++)
                {
                    if (SearchTagsList[i].EnglishStr == tag)
                    {
                        if (SearchTagsList[i].Count == 0)
                        {
                            // Setting has no children. It closes the drawer through the
                            // MasterDetailPage parent and pushes the settings page without
                            // awaiting it.
                            if (SearchTagsList[i].EnglishStr == "Setting")
                            {
                                selectedtag = SearchTagsList[i];
                                ((MasterDetailPage)navdrawer.Parent).IsPresented = false;
                                Application.Current.MainPage.Navigation.PushAsync(new SettingPage());
                            }
                            else
                            {
                                SearchTagsList[i].ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media."
                                    + Application.Current.Resources["arrowuppng"]);

                                // The copy is taken before children are added, so AddMoton fills
                                // the new object that now sits in the list.
                                SearchTagsList[i] = CopyMe(SearchTagsList[i]);
                                // Favorite children come from ListFavorite. A name is kept only if
                                // it is in ListQaseadEnglishAll, and its Arabic name is taken from
                                // the same index in ListQaseadArabicAll. Passing false lets hidden
                                // texts appear here too.
                                if (SearchTagsList[i].EnglishStr == "Favorite")
                                {
                                    List<String> qasidE = new List<string>();
                                    List<String> qasidA = new List<string>();
                                    ListFavorite.ForEach(it =>
                                           {
                                               if (Vars.ListQaseadEnglishAll.Contains(it))
                                               {
                                                   qasidE.Add(it);
                                                   qasidA.Add(Vars.ListQaseadArabicAll[Vars.ListQaseadEnglishAll.IndexOf(it)]);
                                               }
                                           });
                                    AddMoton(i, qasidE, qasidA,false);
                                }
                                else
                                {
                                    // Other groups look up their children by tag in both
                                    // dictionaries, and hidden texts are skipped.
                                    AddMoton(i, Vars.DicListMotonEnglish[tag], Vars.DicListMotonArabic[tag]);
                                }
                                selectedtag = SearchTagsList[i];
                            }

                        }
                        else
                        {
                            // Tapping an open group closes it. selectedtag keeps pointing at that
                            // group, so the scroll below returns to it.
                            SearchTagsList[i].Clear();
                            if (SearchTagsList[i].EnglishStr != "Setting" && SearchTagsList[i].EnglishStr != "ShowHide")
                            SearchTagsList[i].ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media."
                                    + Application.Current.Resources["arrowdownpng"]);
                            if (LastClicked == SearchTagsList[i].EnglishStr) SearchTagsList[i] = CopyMe(SearchTagsList[i]);
                        }
                    }
                    else
                    {
                        SearchTagsList[i].Clear();
                        if (SearchTagsList[i].EnglishStr != "Setting" && SearchTagsList[i].EnglishStr != "ShowHide")
                            SearchTagsList[i].ImageArrow = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media."
                                    + Application.Current.Resources["arrowdownpng"]);
                        if (LastClicked == SearchTagsList[i].EnglishStr) SearchTagsList[i] = CopyMe(SearchTagsList[i]);
                    }
                }
                LastClicked = tag;

                // When this tap only closed a group, the scroll target is whatever group or row
                // was selected earlier.
                if (selectedtag != null) ScrollToTag(selectedtag);
            }
            catch { }
            await Task.CompletedTask;
        }
        /// <summary>
        /// Adds one child per name to the group at index i, so listmotonA must line up with
        /// listmotonE. With ShowHidd true, names in listHiddenMoton are skipped. The icon name is
        /// "favorite", plus "clicked1" for a favourite, plus "_Dark" in dark mode; a favourite in
        /// dark mode gives favoriteclicked1_Dark.png.
        /// </summary>
        private void AddMoton(int i, List<string> listmotonE, List<string> listmotonA, bool ShowHidd = true)
        {
            for (int j = 0; j < listmotonE.Count; j++)
            {
                // ename is declared inside the loop, so each icon command captures its own name.
                var ename = listmotonE[j];
                if (!ShowHidd || !Vars.listHiddenMoton.Contains(ename)   )
                {
                    var tagobj = SearchTagsList[i];                    
                    var tagiconobj = new MainIconsTag {
                        ChkShow = SearchTagsList[i].ChkShow,
                        ArabicStr = listmotonA[j],
                        EnglishStr = ename,
                        IconSource = ImageSource.FromResource(Vars.NameSpaceStr + ".Images.media.favorite" + (ListFavorite.Contains(ename) ? "clicked1" : "") + (SharedPrefrence
                                   .getLightDarkMode() ? "_Dark" : "") + ".png"),
                        IconEvent = new Command(async () => await FavoriteCommandMethod(ename)),
                        fonttext = font
                    };
                    tagobj.Add(tagiconobj);
                }
            }
        }

        /// <summary>
        /// Scrolls the drawer's list view, with animation, so the group sits at the top.
        /// </summary>
        void ScrollToTag(DrawerRightTag drawerrighttag)
        {
            navdrawer.listView.ScrollTo(drawerrighttag,ScrollToPosition.Start,true);
        }

    }



}
