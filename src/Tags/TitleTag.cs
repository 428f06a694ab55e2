/*
 * One row of the title list: its 1-based position as text, the title, the verse range text and an
 * icon.
 */
using Xamarin.Forms;

namespace MotonQasida.Tags
{
    public class TitleTag
    {
        public string Num { get; set; }
        public string textTitle { get; set; }
        public string textFromTo { get; set; }
        public ImageSource Image { get; set; }
    }
}
