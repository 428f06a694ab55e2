using MotonQasida.GlobalVars;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MotonQasida.Manage
{
    /// <summary>
    /// The app's saved settings, kept in Application.Current.Properties and written out on every
    /// change. Lists are stored as one string of items joined by ',', so any platform can save them.
    /// </summary>
    public static class SharedPrefrence
    {
        private static object GetValue(string key, object defaultValue)
        {
            if (Application.Current.Properties.TryGetValue(key, out object value) && value != null)
                return value;
            return defaultValue;
        }

        private static void SetValue(string key, object value)
        {
            Application.Current.Properties[key] = value;
            Application.Current.SavePropertiesAsync();
        }

        private static List<string> GetList(string key)
        {
            return GetValue(key, "").ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// true is the dark theme.
        /// </summary>
        public static bool getLightDarkMode()
        {
            return Convert.ToBoolean(GetValue("LightDarkMode", false));
        }
        public static void SetLightDarkMode(bool dark)
        {
            SetValue("LightDarkMode", dark);
        }

        public static bool getAllMotonInSingePage()
        {
            return Convert.ToBoolean(GetValue("AllMotonInSingePage", false));
        }
        public static void SetAllMotonInSingePage(bool singlePage)
        {
            SetValue("AllMotonInSingePage", singlePage);
        }

        /// <summary>
        /// English names of the hidden categories and texts, as a new list on every call.
        /// </summary>
        public static List<string> GetHiddenMoton()
        {
            return GetList("HiddenMoton");
        }
        public static void SetHiddenMoton(List<string> hidden)
        {
            SetValue("HiddenMoton", string.Join(",", hidden));
        }

        public static List<string> GetFavoriteMoton()
        {
            return GetList("FavoriteMoton");
        }
        public static void SetFavoriteMoton(List<string> favorite)
        {
            SetValue("FavoriteMoton", string.Join(",", favorite));
        }

        /// <summary>
        /// Version of the downloaded content; 0 until an update has completed.
        /// </summary>
        public static int getUpdatedVersion()
        {
            return Convert.ToInt32(GetValue("UpdatedVersion", 0));
        }
        public static void SetUpdatedVersion(int version)
        {
            SetValue("UpdatedVersion", version);
        }

        public static int getNotificationVersion()
        {
            return Convert.ToInt32(GetValue("NotificationVersion", 0));
        }
        public static void SetNotificationVersion(int version)
        {
            SetValue("NotificationVersion", version);
        }

        /// <summary>
        /// The verse font. Nothing chooses another yet, so it is the app's Arabic font, the one
        /// Functions.SetFont uses and ManageVoices falls back to.
        /// </summary>
        public static string getFont()
        {
            return Vars.ListFonts[2];
        }

        /// <summary>
        /// The reciter chosen for a text, both by English name; "" when none was chosen.
        /// </summary>
        public static string GetReaderString(string qaseda)
        {
            return GetValue("Reader-" + qaseda, "").ToString();
        }
        public static void SetReaderString(string reader, string qaseda)
        {
            SetValue("Reader-" + qaseda, reader);
        }

        /// <summary>
        /// The bookmarks: keys "Mark-text-section", values the line the Marks page shows.
        /// </summary>
        public static List<KeyValuePair<string, object>> GetListofMarks()
        {
            return Application.Current.Properties.Where(it => it.Key.StartsWith("Mark-")).ToList();
        }

        /// <summary>
        /// Saves a bookmark of a section (its TitleTag.Num) of a text (English name); shown as text.
        /// </summary>
        public static void SetMark(string qaseda, string num, string text)
        {
            SetValue("Mark-" + qaseda + "-" + num, text);
        }
    }
}
