using MotonQasida.Interfaces;
using System.Linq;
using Xamarin.Forms;

[assembly: Dependency(typeof(MotonQasida.Common.Styles.AppTheme))]
namespace MotonQasida.Common.Styles
{
    /// <summary>
    /// Applies a theme: swaps the theme dictionary in the application resources, so
    /// every view reading them through DynamicResource takes the new colours at once.
    /// </summary>
    public class AppTheme : IAppTheme
    {
        public void SetAppTheme(Application.Theme theme)
        {
            var mergedDictionaries = Xamarin.Forms.Application.Current.Resources.MergedDictionaries;
            foreach (var dictionary in mergedDictionaries.Where(it => it is DarkTheme || it is LightTheme).ToList())
                mergedDictionaries.Remove(dictionary);
            if (theme == Application.Theme.Dark)
                mergedDictionaries.Add(new DarkTheme());
            else
                mergedDictionaries.Add(new LightTheme());
            Application.AppTheme = theme;
        }
    }
}
