using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MotonQasida.GlobalVars;
using MotonQasida.Tags;

namespace MotonQasida {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainIcons : ContentPage {
		bool Clicked;
		readonly AppStartTag Category;
		readonly bool AllMoton;
		List<string> ShownEnglish, ShownArabic;
		List<int> ShownLength;

		/// <summary>
		/// The one-page start: the texts of every category, in category order.
		/// </summary>
		public MainIcons() : this(null, true) {
		}

		/// <summary>
		/// The texts of one category, or of all categories when AllMoton is true (category is then
		/// not read).
		/// </summary>
		public MainIcons(AppStartTag category, bool AllMoton) {
			InitializeComponent();
			Category = category;
			this.AllMoton = AllMoton;
			Title = AllMoton ? "ميسّر المتون" : category.ArabicStr;

			// Queued to the main thread so the tiles are built after the constructor returns.
			Device.BeginInvokeOnMainThread(() => { LoadBitmapCollection(); });
			Appearing += MainIcons_Appearing;
		}

		/// <summary>
		/// Resets the single-tap guard and gives the selection lists back to this page's texts, as
		/// another page (the bookmarks) may have replaced them. After a settings change
		/// (ReloadView) the tiles are rebuilt, so hidden texts and the theme's tile kind apply.
		/// </summary>
		void MainIcons_Appearing(object sender1, EventArgs e) {
			Clicked = false;
			if (ShownEnglish != null) {
				Vars.ListQaseadEnglish = ShownEnglish;
				Vars.ListQaseadArabic = ShownArabic;
				Vars.ListLength = ShownLength;
			}
			if (Vars.ReloadView == true) {
				Vars.ReloadView = false;
				LoadBitmapCollection();
				if (Vars.AndroidSdkMore19 == true) {
					try { ((NavigationDrawer)((MasterDetailPage)Parent.Parent).Master).CheckHidden(); } catch { }
				}
			}
		}

		/// <summary>
		/// Collects the shown texts (the category's, or all in category order, less the hidden
		/// ones) into the selection lists the other pages read, then adds one tile per text.
		/// </summary>
		void LoadBitmapCollection() {
			try {
				flexLayout.Children.Clear();
				ShownEnglish = new List<string>();
				ShownArabic = new List<string>();
				ShownLength = new List<int>();
				// The favourites group: the saved favourites known to the catalogue, in saved order,
				// hidden ones too, as the drawer lists them.
				if (!AllMoton && Category.EnglishStr == "Favorite") {
					foreach (string favorite in Manage.SharedPrefrence.GetFavoriteMoton()) {
						foreach (string moton in Vars.ListMotonEnglish) {
							int i = Vars.DicListMotonEnglish[moton].IndexOf(favorite);
							if (i >= 0) {
								ShownEnglish.Add(favorite);
								ShownArabic.Add(Vars.DicListMotonArabic[moton][i]);
								ShownLength.Add(Vars.DicListMotonLength[moton][i]);
								break;
							}
						}
					}
				}
				foreach (string moton in Vars.ListMotonEnglish) {
					if (!AllMoton && moton != Category.EnglishStr) {
						continue;
					}
					// The three dictionaries are read at the same index, so they must stay aligned.
					for (int i = 0; i < Vars.DicListMotonEnglish[moton].Count; i++) {
						if (!Vars.listHiddenMoton.Contains(Vars.DicListMotonEnglish[moton][i])) {
							ShownEnglish.Add(Vars.DicListMotonEnglish[moton][i]);
							ShownArabic.Add(Vars.DicListMotonArabic[moton][i]);
							ShownLength.Add(Vars.DicListMotonLength[moton][i]);
						}
					}
				}
				Vars.ListQaseadEnglish = ShownEnglish;
				Vars.ListQaseadArabic = ShownArabic;
				Vars.ListLength = ShownLength;

				for (int i = 0; i < ShownEnglish.Count; i++) {
					LoadThisImage(new MainIconsTag() { ArabicStr = ShownArabic[i], EnglishStr = ShownEnglish[i] });
				}
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
				flexLayout.Children.Add(new Label { Text = "Cannot access list of bitmap files" });
			}

			activityIndicator.IsRunning = false;
			activityIndicator.IsVisible = false;
			MyScroller.IsVisible = true;
		}

		/// <summary>
		/// Adds one tile, by the start page's rule: in dark mode a plain label, else the text's icon.
		/// </summary>
		void LoadThisImage(MainIconsTag tagadd) {
			if (Manage.SharedPrefrence.getLightDarkMode() == true) {
				var tile = AppStartPage.TileLabel(tagadd.ArabicStr, tagadd);
				var imageTapped = new TapGestureRecognizer();
				imageTapped.Tapped += (s, e) => OpenMaten(tagadd);
				tile.GestureRecognizers.Add(imageTapped);
				flexLayout.Children.Add(tile);
			} else {
				ImageButton MyImgBtn = new ImageButton {
					Aspect = Aspect.AspectFill,
					HeightRequest = 140,
					WidthRequest = 140,
					Margin = 10,
					Source = IconSource(tagadd.EnglishStr),
					BindingContext = tagadd
				};
				AutomationProperties.SetIsInAccessibleTree(MyImgBtn, true);
				AutomationProperties.SetName(MyImgBtn, tagadd.ArabicStr);
				MyImgBtn.Clicked += (s, e) => {
					GlobalVars.Functions.ItemClickBackColor(MyImgBtn, true);
					OpenMaten(tagadd);
				};
				flexLayout.Children.Add(MyImgBtn);
			}
		}

		/// <summary>
		/// The icon as the start page finds it: embedded, or downloaded (a ".pmoton" file first).
		/// </summary>
		ImageSource IconSource(string EnglishStr) {
			if (Vars.LoadFromEmbeddedRes == true) {
				return ImageSource.FromResource(Vars.NameSpaceStr + ".Images.icons.icon_" + EnglishStr + ".png", typeof(MainIcons).GetTypeInfo().Assembly);
			}
			string ImageFilePath = Path.Combine(Vars.MP3Path, Vars.IconsFileName, "icon_" + EnglishStr);
			return ImageSource.FromFile(Manage.FileReader.FileExists(ImageFilePath + ".pmoton") ? ImageFilePath + ".pmoton" : ImageFilePath + ".png");
		}

		/// <summary>
		/// Opens the text's sections once per appearance; Clicked is reset in MainIcons_Appearing.
		/// </summary>
		async void OpenMaten(MainIconsTag tag) {
			if (Clicked) {
				return;
			}
			Clicked = true;
			await Application.Current.MainPage.Navigation.PushAsync(new Titles.TitleList(tag, ""));
		}
	}
}
