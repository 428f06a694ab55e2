/*
 * Declares a platform-neutral contract for applying an Application.Theme value to the running app.
 */
using Xamarin.Forms;

namespace MotonQasida.Interfaces
{
    public interface IAppTheme
    {
        void SetAppTheme(Application.Theme theme);
    }
}
