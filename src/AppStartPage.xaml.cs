/*
 * Builds the app's start screen. It fills a flex layout with tiles, one for each entry of the
 * shared English text list that is not in the shared hidden list, and each tile opens a MainIcons
 * page for its AppStartTag. Tiles are loaded on the main thread after construction, and again on
 * appearance whenever the shared ReloadView flag is set. Each appearance also resets the Clicked
 * guard and builds the toolbar or title view. In the selection mode entered through ShowHide,
 * checking a tile dims it, and ToolbarItem_Clicked saves the dimmed tiles as the new hidden list.
 * Three small subclasses that add only constructors follow the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

using Xamarin.Forms;
using MotonQasida.Tags;

namespace MotonQasida {
	public partial class AppStartPage : ContentPage {
		/// <summary>
		/// Guards against double navigation: the first tap sets it, later taps return early, and
		/// only AppStartPage_Appearing clears it when the page shows again.
		/// </summary>
		bool Clicked;
		/// <summary>
		/// True while the selection mode set by ShowHide is on. It makes an image tile's click
		/// toggle its CheckBox instead of navigating.
		/// </summary>
		bool ShowHideScreen;
		string AppStartTitle = "ميسّر المتون";

		public AppStartPage() {
			InitializeComponent();
			Title = AppStartTitle;
			if ((Device.OS == TargetPlatform.Windows)) {
				flexLayout.Direction = FlexDirection.Column;
			}

			// Rewrites the shared Arabic list in place, so the tile labels and accessibility names
			// built later use the formatted text.
			if (GlobalVars.Vars.TalkBackRunning == true) {
				for (int i = 0; i < GlobalVars.Vars.ListMotonArabic.Count; i++) {
					GlobalVars.Vars.ListMotonArabic[i] = GlobalVars.Functions.FormatStringAccents(GlobalVars.Vars.ListMotonArabic[i]);
				}
			}

			// Queued so that the constructor returns before the tiles are built.
			Device.BeginInvokeOnMainThread(async () => { await LoadBitmapCollectionAsync(); });
			// The flag is cleared here so that the first Appearing does not load the tiles a
			// second time.
			if (GlobalVars.Vars.ReloadView == true) {
				GlobalVars.Vars.ReloadView = false;
				if (GlobalVars.Vars.AndroidSdkMore19 == true) {
					// Queued, as the page has no Parent until its constructor returns.
					Device.BeginInvokeOnMainThread(() => { try { ((NavigationDrawer)((MasterDetailPage)Parent.Parent).Master).CheckHidden(); } catch { } });
				}
			}
			// Removing before adding keeps exactly one subscription to the handler.
			this.Appearing -= AppStartPage_Appearing;
			this.Appearing += AppStartPage_Appearing;
		}

		void AppStartPage_Appearing(object sender1, EventArgs e) {
			LoadTitleView();
			// Another page may set ReloadView to ask for a rebuild. The flag is cleared inside the
			// queued work, right before the reload.
			if (GlobalVars.Vars.ReloadView == true) {
				Device.BeginInvokeOnMainThread(async () => {
					GlobalVars.Vars.ReloadView = false;
					await LoadBitmapCollectionAsync();
					if (GlobalVars.Vars.AndroidSdkMore19 == true) {
						try { ((NavigationDrawer)((MasterDetailPage)Parent.Parent).Master).CheckHidden(); } catch { }
					}
				});
			}
			// Re-arms tile navigation after a pushed page comes back.
			Clicked = false;
			GlobalVars.Vars.fileReader = null;
			GlobalVars.Vars.MatenOpened = "";
			// Attaches this page's progress widgets to the downloader. Any exception it raises is
			// ignored.
			try { Manage.ConfigFilesDownloader.ShowProgressBar(ProgressBarView, MyProgressBar, lbl_UpPerc, lbl_DownPerc, btn_Download); } catch { }
		}

		void btn_HideDownload_Clicked(object sender, EventArgs e) {
			// Hides the bar, then sets the ItemDownloadView reference to null.
			GlobalVars.Vars.ItemDownloadView.ProgressBarView.IsVisible = false;
			GlobalVars.Vars.ItemDownloadView.ProgressBarView = null;
		}

		void CheckMainVisible() {
			int ChildrenVisibleCount = 0;
			// Walks the tiles from last to first. A tile whose tag is in the hidden list is hidden
			// and every other tile is shown.
			for (int i = flexLayout.Children.Count - 1; i >= 0; i--) {
				AppStartTag imgtag = (AppStartTag)flexLayout.Children[i].BindingContext;
				if (GlobalVars.Vars.listHiddenMoton.Contains(imgtag.EnglishStr)) {
					flexLayout.Children[i].IsVisible = false;
				} else {
					flexLayout.Children[i].IsVisible = true;
					ChildrenVisibleCount++;
				}
			}
		}

		async Task LoadBitmapCollectionAsync() {
			try {
				// Rebuilds from scratch. Tiles are awaited one at a time, so their order matches
				// ListMotonEnglish. The same index reads ListMotonArabic, so that list must be at
				// least as long and in the same order.
				flexLayout.Children.Clear();
				for (int i = 0; i < GlobalVars.Vars.ListMotonEnglish.Count; i++) {
					if (!(GlobalVars.Vars.listHiddenMoton.Contains(GlobalVars.Vars.ListMotonEnglish[i]))) {
						await LoadThisImageAsync(new AppStartTag() { ArabicStr = GlobalVars.Vars.ListMotonArabic[i], EnglishStr = GlobalVars.Vars.ListMotonEnglish[i] });
					}
				}
				// If every entry was hidden, the hidden list is cleared, saved and loaded again.
				// For example, with three texts all hidden, the first pass adds no tiles and the
				// second pass adds all three.
				if (flexLayout.Children.Count == 0) {
					GlobalVars.Vars.listHiddenMoton.Clear();
					Manage.SharedPrefrence.SetHiddenMoton(GlobalVars.Vars.listHiddenMoton);
					await LoadBitmapCollectionAsync();
				}
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
				// On failure a text label takes the place of the tiles. The spinner is still
				// stopped below.
				flexLayout.Children.Add(new Label { Text = "Cannot access list of bitmap files" });
			}

			// Runs after success or failure, so the spinner never stays on once loading ends.
			activityIndicator.IsRunning = false;
			activityIndicator.IsVisible = false;
			MyScroller.IsVisible = true;
		}

		/// <summary>
		/// Adds one tile for the given tag. Light mode adds a bare Label, while the other mode adds
		/// an AbsoluteLayout whose Children[0] is the ImageButton and Children[1] is the CheckBox.
		/// ShowHide and Mybehv_LongPressed work on those layouts only; label tiles have no CheckBox.
		/// </summary>
		async Task LoadThisImageAsync(AppStartTag tagadd) {
			// Used only by the label tile. Image tiles handle navigation in their Clicked handler
			// instead.
			var imageTapped = new TapGestureRecognizer();
			imageTapped.Tapped += async (s, e) => {

				if (Clicked) {
					return;
				}
				Clicked = true;
				AppStartTag tag = (AppStartTag)((View)s).BindingContext;
				await Application.Current.MainPage.Navigation.PushAsync(new MainIcons(tag, false));
			};

			// A true setting gives a text tile with no CheckBox, so ShowHide and the long press
			// skip it.
			if (Manage.SharedPrefrence.getLightDarkMode() == true) {
				var tile = TileLabel(tagadd.ArabicStr, tagadd);
				tile.GestureRecognizers.Add(imageTapped);
				flexLayout.Children.Add(tile);
			} else {
				ImageButton MyImgBtn = new ImageButton {
					Aspect = Aspect.AspectFill,
					BindingContext = tagadd
				};
				AbsoluteLayout MyTile = new AbsoluteLayout {
					HeightRequest = 140,
					WidthRequest = 140,
					Padding = 1,
					Margin = 10,
					BindingContext = MyImgBtn.BindingContext,
				};

				// The rectangle (0,0,1,1) with All flags makes the button fill the whole 140 by
				// 140 tile.
				MyTile.Children.Add(MyImgBtn, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

				CheckBox chk = new CheckBox { IsVisible = false, BindingContext = MyImgBtn.BindingContext };
				// Added second so that it sits at Children[1], which is the index ShowHide and
				// Mybehv_LongPressed cast.
				MyTile.Children.Add(chk, new Point(0, 0));

				if (GlobalVars.Vars.TalkBackRunning == true) {
					AutomationProperties.SetIsInAccessibleTree(MyImgBtn, true);
					AutomationProperties.SetName(MyImgBtn, tagadd.ArabicStr);
				}

				chk.CheckedChanged += (s, e) => {
					// Half opacity is the mark that ToolbarItem_Clicked reads to decide which
					// tiles to hide. That method checks Opacity, not IsChecked.
					MyTile.Opacity = chk.IsChecked ? 0.5 : 1;
				};

				MyImgBtn.Clicked += async (s, e) => {
					View vv = (View)s;
					GlobalVars.Functions.ItemClickBackColor(MyTile, true);

					// In selection mode the click toggles the CheckBox and does not navigate. The
					// highlight above runs in both modes.
					if (ShowHideScreen) {
						chk.IsChecked = !chk.IsChecked;

						return;
					}

					if (Clicked) {
						return;
					}
					Clicked = true;

					AppStartTag appscreentag = (AppStartTag)vv.BindingContext;

					await Application.Current.MainPage.Navigation.PushAsync(new MainIcons(appscreentag, false));
				};
				Task<ImageSource> MyImgSource;
				try {
					if (GlobalVars.Vars.LoadFromEmbeddedRes == true) {//Android 7.1 had a bug that cannot open images from files for new added icons  
						if (Device.RuntimePlatform != Device.UWP) {
							MyImgSource = Task<ImageSource>.Factory.StartNew(() => { return ImageSource.FromResource(GlobalVars.Vars.NameSpaceStr + ".Images.icons.icon_" + tagadd.EnglishStr + ".png"); });
						} else {
							MyImgSource = Task<ImageSource>.Factory.StartNew(() => { return ImageSource.FromResource(GlobalVars.Vars.NameSpaceStr + ".Images.icons.icon_" + tagadd.EnglishStr + ".png"); });
						}
					} else {
						// For a tag named x, the file icon_x.pmoton is used if it exists, and
						// icon_x.png otherwise. Both are looked for under MP3Path and
						// IconsFileName.
						string ImageFilePath = Path.Combine(GlobalVars.Vars.MP3Path, GlobalVars.Vars.IconsFileName, "icon_" + tagadd.EnglishStr + ".png");
						string ImageFilePathOLD = Path.Combine(GlobalVars.Vars.MP3Path, GlobalVars.Vars.IconsFileName, "icon_" + tagadd.EnglishStr + ".pmoton");
						if (Manage.FileReader.FileExists(ImageFilePathOLD)) {
							MyImgSource = Task<ImageSource>.Factory.StartNew(() => { return ImageSource.FromFile(ImageFilePathOLD); });
						} else {
							MyImgSource = Task<ImageSource>.Factory.StartNew(() => { return ImageSource.FromFile(ImageFilePath); });
						}
					}
				} catch {
					// If choosing a file path throws, the tile falls back to the embedded resource
					// of the same icon name.
					MyImgSource = Task<ImageSource>.Factory.StartNew(() => { return ImageSource.FromResource(GlobalVars.Vars.NameSpaceStr + ".Images.icons.icon_" + tagadd.EnglishStr + ".png"); });
				}

				// The source is awaited before the tile is added, so the tile appears with its
				// image already set.
				MyImgBtn.Source = await MyImgSource;
				flexLayout.Children.Add(MyTile);
			}
		}

		/// <summary>
		/// The plain label tile that stands for a text or category in dark mode.
		/// </summary>
		internal static Label TileLabel(string text, object tag) {
			// The tag is stored as the BindingContext, so the tap handler and the hiding logic can
			// read it back from the view.
			return new Label {
				WidthRequest = 170,
				HeightRequest = 70,
				Margin = 10,
				Text = text,
				TextColor = Color.Black,
				FontSize = 21,
				BackgroundColor = Color.White,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.Bold,
				BindingContext = tag
			};
		}

		/// <summary>
		/// Switches selection mode on or off. It expects ToolbarItems[0] to be the item added by
		/// LoadTitleView, and the page's grandparent to be a MasterDetailPage.
		/// </summary>
		public void ShowHide(bool Show = true) {
			ShowHideScreen = Show;
			if (ShowHideScreen == true) {
				Title = "تحدد العناصر لاخفائها";
				ToolbarItems[0].Text = "حفظ";
			} else {
				Title = AppStartTitle;
				ToolbarItems[0].Text = "العلامات";
			}
			((MasterDetailPage)Parent.Parent).IsGestureEnabled = !Show;


			CheckBox chk = null;
			// Only image tiles are changed. Label tiles have no CheckBox to cast.
			foreach (AbsoluteLayout tile in flexLayout.Children.OfType<AbsoluteLayout>()) {
				chk = (CheckBox)tile.Children[1];
				AppStartTag appscreentag = (AppStartTag)tile.BindingContext;

				if (ShowHideScreen == true) {
					tile.IsVisible = true;
					chk.IsVisible = true;
					// Setting IsChecked raises CheckedChanged, which dims the tiles that are
					// already hidden.
					chk.IsChecked = GlobalVars.Vars.listHiddenMoton.Contains(appscreentag.EnglishStr);
				} else {
					// On leaving selection mode, each tile's visibility follows the hidden list
					// again.
					tile.IsVisible = !GlobalVars.Vars.listHiddenMoton.Contains(appscreentag.EnglishStr);
					chk.IsVisible = false;
				}
			}
		}

		void Mybehv_LongPressed(object sender, EventArgs e) {
			// Shows the CheckBoxes but leaves ShowHideScreen unchanged, so a click still navigates
			// until ShowHide(true) is called.
			foreach (AbsoluteLayout tile in flexLayout.Children.OfType<AbsoluteLayout>()) {
				CheckBox chk = (CheckBox)tile.Children[1];
				chk.IsVisible = true;
			}
		}

		/// <summary>
		/// In selection mode this saves as hidden every tile whose opacity is not 1, beside the hidden
		/// entries that have no tile here. Hiding every category is refused. Outside selection mode
		/// it opens the bookmarks page.
		/// </summary>
		void ToolbarItem_Clicked(object sender, EventArgs e) {
			if (ShowHideScreen == true) {
				// Starts from the hidden entries that have no tile here, which are the ones left
				// out when the page was loaded. FindAll returns a new list, so the shared list is
				// untouched until it is assigned below.
				List<string> listhidden = GlobalVars.Vars.listHiddenMoton.FindAll(it => !flexLayout.Children.Any(c => (c.BindingContext as AppStartTag)?.EnglishStr == it));

				for (int i = 0; i < flexLayout.Children.Count; i++) {
					// For example, if the list holds [A] and the tiles are B and C with C dimmed,
					// the result is [A, C]. If B is also dimmed, all of A, B and C are listed and
					// the alert below blocks saving.
					if (flexLayout.Children[i].Opacity != 1) {
						AppStartTag imgtag = (AppStartTag)flexLayout.Children[i].BindingContext;
						listhidden.Add(imgtag.EnglishStr);
					}
				}
				if (GlobalVars.Vars.ListMotonEnglish.All(listhidden.Contains)) {
					// Nothing is saved and selection mode stays on.
					DisplayAlert("تحذير", "لا يمكن اخفاء جميع العناصر", "موافق");
					return;
				}
				// Replaces the shared list, saves it and leaves selection mode.
				GlobalVars.Vars.listHiddenMoton = listhidden;
				Manage.SharedPrefrence.SetHiddenMoton(GlobalVars.Vars.listHiddenMoton);
				ShowHide(false);
			} else {
				Application.Current.MainPage.Navigation.PushAsync(new Setting.Marks("العلامات المرجعية"));
			}
		}

		void LoadTitleView() {
			// On these platforms one toolbar item is added. The count check stops each appearance
			// from adding another.
			if (Device.OS == TargetPlatform.Windows || GlobalVars.Vars.AndroidSdkMore19 == true) {
				if (ToolbarItems.Count > 0) {
					return;
				}


				ToolbarItem tlbrItem = new ToolbarItem { Text = "العلامات" };
				tlbrItem.Clicked += ToolbarItem_Clicked;

				ToolbarItems.Add(tlbrItem);

			} else {
				// On other platforms a title view is built instead, with columns 30, 40 and 30
				// wide holding the marks label, the title and the settings label. It is built
				// again and replaced on each appearance.
				Grid myview = new Grid { Margin = new Thickness(0, 0, 20, 0) };
				myview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) });
				myview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) });
				myview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) });





				Label lblMarks = new Label {
					Text = "العلامات", FontSize = 18, TextColor = Color.White, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Fill
				};

				Label lblTitle = new Label {
					Text = AppStartTitle, FontSize = 25, TextColor = Color.White, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Fill
				};

				Label lblSetting = new Label {
					Text = "الضبط", FontSize = 18, TextColor = Color.White, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Fill
				};

				myview.Children.Add(lblMarks, 0, 0);
				myview.Children.Add(lblTitle, 1, 0);
				myview.Children.Add(lblSetting, 2, 0);
				NavigationPage.SetTitleView(this, myview);

				TapGestureRecognizer settingTapped = new TapGestureRecognizer();
				settingTapped.Tapped += (sende, e) => { Application.Current.MainPage.Navigation.PushAsync(new Setting.SettingPage()); };


				TapGestureRecognizer marksTapped = new TapGestureRecognizer();
				marksTapped.Tapped += (sende, e) => { Application.Current.MainPage.Navigation.PushAsync(new Setting.Marks("العلامات المرجعية")); };

				lblSetting.GestureRecognizers.Add(settingTapped);
				lblMarks.GestureRecognizers.Add(marksTapped);

				GlobalVars.Functions.SetFont(lblMarks);
				GlobalVars.Functions.SetFont(lblSetting);
				GlobalVars.Functions.SetFont(lblTitle);
			}
		}
	}
	/// <summary>
	/// A NavigationPage subclass that adds only its two constructors.
	/// </summary>
	public class GradientNavigationBar : NavigationPage {
		public GradientNavigationBar(Page page) : base(page) {
		}

		public GradientNavigationBar() {

		}
	}
	/// <summary>
	/// Like MyEntry below, this subclass adds only a default constructor.
	/// </summary>
	public class JustifiedLabel : Label {
		public JustifiedLabel() : base() { }
	}
	public class MyEntry : Entry {
		public MyEntry() : base() { }
	}
}
