/*
 * Static helpers shared by the app's pages. They cover picking the theme from a stored flag,
 * briefly flashing a tapped view, choosing the start page, stripping marks from text for matching,
 * applying a font through a view tree, and posting form data to the app's web server. Several
 * methods read shared state in Vars and SharedPrefrence. GetQariDataSource and IsNewSys need
 * Vars.DicQaseadReaderIndex, its N counterpart and the reader name lists to be filled first. The
 * post methods build a form, send it to Vars.WebServerPath plus a page name, and return the reply
 * trimmed and lower-cased.
 */
using MotonQasida.Interfaces;
using MotonQasida.Manage;
using MotonQasida.StartPage;
using MotonQasida.Tags;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MotonQasida.GlobalVars
{
    public class Functions
    {

        /// <summary>
        /// A true stored flag selects the dark theme and false the light one. On UWP no theme is
        /// applied, and any exception is swallowed, so the theme is left as it was.
        /// </summary>
        public static void SetTheme()
        {
            try
            {
                Application.Theme theme;
                if (SharedPrefrence.getLightDarkMode())
                {
                    theme = Application.Theme.Dark;
                }
                else
                {
                    theme = Application.Theme.Light;
                }

                if (Xamarin.Forms.Device.RuntimePlatform != Device.UWP)
                {
                    DependencyService.Get<IAppTheme>().SetAppTheme(theme);
                }
            }
            catch { }
        }

        /// <summary>
        /// Flashes the background orange or the "selectcolor" resource, then resets it after 0.35
        /// s. It resets to Transparent, not to the color the view had before, so views with their
        /// own background lose it.
        /// </summary>
        public static void ItemClickBackColor(View view, bool Orange = false)
        {
            if (view != null)
            {
                if (Orange)
                {
                    view.BackgroundColor = Color.Orange;
                }
                else
                {
                    // The resource must exist and hold a Color, or the indexer or cast throws.
                    view.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["selectcolor"];
                }

                Device.StartTimer(TimeSpan.FromSeconds(0.35), () =>
                {
                    Task.Run(() =>
                    {
                        // The timer callback hands the reset back to the main thread, since view
                        // properties must be changed there.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            view.BackgroundColor = Color.Transparent;
                        });

                    });


                    // Returning false makes the timer fire once instead of repeating.
                    return false;
                });
            }
        }
        /// <summary>
        /// Same one-shot flash as ItemClickBackColor, applied to the frame border and always
        /// orange.
        /// </summary>
        public static void ImageClickBackColor(Frame view)
        {
            if (view != null)
            {

                view.BorderColor = Color.Orange;

                Device.StartTimer(TimeSpan.FromSeconds(0.35), () =>
                {
                    Task.Run(() =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            view.BorderColor = Color.Transparent;
                        });

                    });


                    return false;
                });
            }
        }

        /// <summary>
        /// Fades opacity to 1 or 0 over 250 ms and sets IsVisible only after a matching 0.25 s
        /// timer. When hiding, the view stays in layout until its fade has ended.
        /// </summary>
        public static void VisibleSomeSec(View view, bool isvisible)
        {
            if (view != null)
            {
                if (isvisible)
                {
                    view.FadeTo(1, 250);
                }
                else
                {
                    view.FadeTo(0, 250);

                }

                Device.StartTimer(TimeSpan.FromSeconds(0.25), () =>
                {
                    Task.Run(() =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            view.IsVisible = isvisible;
                        });

                    });


                    return false;
                });
            }
        }

        /// <summary>
        /// The method is async void, so callers cannot await it, and every exception is swallowed
        /// here. Both branches ask the downloader whether an update is needed. The only difference
        /// is the argument passed to StartDownload, which depends on whether stored data loaded.
        /// </summary>
        public static async void RunningUpdateAsync(string QasedaEng)
        {
            try
            {

                ConfigFilesDownloader Config = new ConfigFilesDownloader();
                Config.LoadAfterFinish = true;
                StorageDataLoader storage = new StorageDataLoader();

                if (!storage.LoadData())
                {
                    if (await Config.NeedUpdateAsync())
                    {
                        Config.StartDownload(0);
                    }
                }
                else if (await Config.NeedUpdateAsync())
                {
                    Config.StartDownload(10);
                }
            }
            catch { }
        }

        /// <summary>
        /// First refreshes Vars.listHiddenMoton and, off UWP, the screen reader state, then
        /// replaces MainPage. The page depends on two flags. SDK flag true with single-page on
        /// gives AllMotonMasterPage, and with it off gives StartMasterPage. SDK flag false gives
        /// MainIcons or AppStartPage. Any exception falls back to AppStartPage.
        /// </summary>
        public static string GoSpecificPage()
        {
            try
            {
                Vars.listHiddenMoton = SharedPrefrence.GetHiddenMoton();
                if (Device.RuntimePlatform != Device.UWP)
                {
                    Vars.TalkBackRunning = DependencyService.Get<IMangement>().IsVoiceOverRunning();
                }

                if (Vars.AndroidSdkMore19)
                {
                    if (SharedPrefrence.getAllMotonInSingePage())
                    {
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new AllMotonMasterPage());
                    }
                    else
                    {
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new StartMasterPage());

                    }
                }
                else
                {
                    if (SharedPrefrence.getAllMotonInSingePage())
                    {
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new MainIcons());
                    }
                    else
                    {
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new AppStartPage());
                    }
                }
            }
            catch (Exception)
            {

                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new AppStartPage());
            }
            return "";
        }

        // Accents
        public static string FormatStringAccents(string text)
        {
            // FormKD splits accented characters into a base character plus combining marks, and
            // compatibility forms into plain ones. For example, "é" becomes "e" plus U+0301, and
            // the loop then drops the mark, leaving "e".
            string normalizedString = text.Normalize(NormalizationForm.FormKD);
            StringBuilder stringBuilder = new StringBuilder();

            foreach (char c in normalizedString)
            {
                // Only NonSpacingMark characters are dropped; spacing and enclosing marks are
                // kept.
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            string res = stringBuilder.ToString().Normalize(NormalizationForm.FormKD);
            // After normalizing, every occurrence of the single character given to Replace is
            // removed as well.
            return res.Replace("ـ", "");
        }

        /// <summary>
        /// Walks the view tree depth first. Layout&lt;View&gt; containers are recursed into, and
        /// only Buttons and Labels get the font. Views such as ScrollView or ContentView are not
        /// Layout&lt;View&gt;, so their content is not reached.
        /// </summary>
        public static void SetFont(View view)
        {

            var Custom_Arabic_Font = "AlMamoun2015";

            try
            {
                if (view is Layout<View>)
                {
                    Layout<View> layout = (Layout<View>)view;

                    for (int i = 0; i < layout.Children.Count; i++)
                    {
                        SetFont(layout.Children[i]);
                    }
                }
                else if (view is Button)
                {

                    ((Button)view).FontFamily = Custom_Arabic_Font;

                }
                else if (view is Label)
                {

                    ((Label)view).FontFamily = Custom_Arabic_Font;

                }
            }
            catch { }
        }

        /// <summary>
        /// The two try blocks are separate, so a failure reading the culture keeps the device
        /// fields and the reverse. A failure partway through the first block keeps only the keys
        /// added before it. The "AndroidVersionString" key holds the OS version string on every
        /// platform. "Model" joins platform and model with a space.
        /// </summary>
        private static Dictionary<string, string> DeviceInformation()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            try
            {
                string manufacturer = DeviceInfo.Manufacturer;
                string model = DeviceInfo.Model;
                string modelname = DeviceInfo.Name;
                string osversion = DeviceInfo.VersionString;
                DevicePlatform osplatform = DeviceInfo.Platform;

                result.Add("Manufacturer", manufacturer);
                result.Add("AndroidVersionString", osversion);
                result.Add("Model", osplatform.ToString() + " " + model);
                result.Add("DeviceName", modelname);
            }
            catch { }

            try
			{
                result.Add("DeviceLanguage", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            }
            catch { }
                return result;
        }

        /// <summary>
        /// Send Exception For App To The Server
        /// </summary>
        /// <param name="ExceptionStr"></param>
        /// <returns></returns>
        public static async Task<string> SendPostServerAsync(String ExceptionStr)
        {
            string responseString = "";
            try
            {
                // A new HttpClient is created on every call and disposed when it ends.
                using HttpClient httpClient = new HttpClient();

                // Dictionary.Add throws on a duplicate key, so the keys added here must differ
                // from those DeviceInformation adds.
                Dictionary<string, string> values = DeviceInformation();
                values.Add("OpType", "InsertMotonApp");
                values.Add("DeviceId", DependencyService.Get<IMangement>().GetDeviceId());
                values.Add("ExceptionStr", ExceptionStr);


                var content = new FormUrlEncodedContent(values);
                var response = await httpClient.PostAsync(Vars.WebServerPath + "SaveData.php", content);
                responseString = await response.Content.ReadAsStringAsync();

            }
            catch
            {

            }
            // If any step throws, the catch leaves the result empty; a reply that did arrive is
            // compared in lower case.
            return responseString.Trim().ToLower();

        }

        public static async Task<string> SendSuggestionsPostServerAsync(String SuggestionData)
        {
            string responseString = "";
            try
            {
                using HttpClient httpClient = new HttpClient();

                Dictionary<string, string> values = DeviceInformation();
                values.Add("OpType", "InsertSuggestion");
                values.Add("SuggestionString", SuggestionData);


                var content = new FormUrlEncodedContent(values);
                var response = await httpClient.PostAsync(Vars.WebServerPath + "SaveData.php", content);
                responseString = await response.Content.ReadAsStringAsync();

            }
            catch (Exception ex)
            {
                // Unlike the exception overload, failures are written to the console and the reply
                // is echoed before it is returned.
                Console.WriteLine(ex.Message);
            }

            Console.WriteLine(responseString);

            return responseString.Trim().ToLower();
        }

        /// <summary>
        /// Posts the caller's dictionary unchanged to the given page under Vars.WebServerPath, with
        /// SaveData.php as the default.
        /// </summary>
        public static async Task<string> SendPostServerAsync(Dictionary<string, string> values, string page = "SaveData.php")
        {
            string responseString = "";
            try
            {
                using HttpClient httpClient = new HttpClient();

                var content = new FormUrlEncodedContent(values);
                var response = await httpClient.PostAsync(Vars.WebServerPath + page, content);
                responseString = await response.Content.ReadAsStringAsync();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return responseString.Trim().ToLower();
        }
        
        
		/// <summary>
		/// A null name selects the "All" entry; an unknown name throws KeyNotFoundException, which
		/// is not caught. Names are matched by English name and emitted in master list order. For
		/// example, index ["B","A"] over master ["A","B","C"] yields A then B.
		/// </summary>
		public static ObservableCollection<QaseadQariTag> GetQariDataSource(string Qaseada = null)
		{
            ObservableCollection<QaseadQariTag> qaris = new ObservableCollection<QaseadQariTag>();
            List<string> listQariEng;
            if (Qaseada == null)
			{
                listQariEng = Vars.DicQaseadReaderIndex["All"];
			}
            else
			{
                listQariEng = Vars.DicQaseadReaderIndex[Qaseada];
            }
            if ( listQariEng.Count != 0)
			{
                for (int i = 0; i < Vars.ListQariArabic.Count; i++)
				{
					try
					{
						// ListQariArabic and ListQariEnglish are read at the same position, so
						// they must be parallel. An index past the end of the English list is
						// caught and that entry is skipped.
						if (listQariEng.Contains(Vars.ListQariEnglish[i])) {
                            qaris.Add(new QaseadQariTag() { ArabicText = Vars.ListQariArabic[i], EnglishText = Vars.ListQariEnglish[i]});
                        }
					}
					catch
					{
						continue;
					}
				}
			}

          
            return qaris;
		}

        /// <summary>
        /// The app's page in the App Store, else in Google Play.
        /// </summary>
        public static void OpenStorePage(bool AppStore)
        {
            if (AppStore)
                Device.OpenUri(new Uri("https://apps.apple.com/app/id0000000000"));
            else
                Device.OpenUri(new Uri("market://details?id=com.example.texts"));
        }

        /// <summary>
        /// Finds the reader's position in the reader list for Qaseada and reads the flag at the
        /// same position in DicQaseadReaderIndexN, so the two lists must stay aligned. An unknown
        /// Qaseada, or a reader not found (IndexOf returns -1), throws inside the try and yields
        /// false.
        /// </summary>
        public static bool IsNewSys(string Qaseada, string Reader)
		{
            try
			{
                int index = Vars.DicQaseadReaderIndex[Qaseada].IndexOf(Reader);
                return Vars.DicQaseadReaderIndexN[Qaseada][index];
            }
            catch
			{}
            return false;
		}

    }
}
