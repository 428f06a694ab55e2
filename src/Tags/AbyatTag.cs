/*
 * Holds one verse row for display: its text, verse number, owning title key, font, icon and a
 * highlighted FormattedString.
 */
using Xamarin.Forms;

namespace MotonQasida.Tags
{
    public class AbyatTag
    {
        public string text1 { get; set; }
        public string text2 { get; set; }
        public int NumAbyat { get; set; }
        public string tag { get; set; }
        public string fonttext { get; set; }
        public string IconSource { get; set; }
        public FormattedString formattedString { get; set; }
    }
}
