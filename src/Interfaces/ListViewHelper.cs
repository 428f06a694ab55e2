/*
 * Declares one query that takes a ListView and an AbyatTag and returns a bool about the list's
 * visible items.
 */
using MotonQasida.Tags;
using Xamarin.Forms;

namespace MotonQasida.Interfaces
{
    public interface ListViewHelper
    {
        bool GetListViewVisibleItems(ListView lv, AbyatTag tag);
    }
}
