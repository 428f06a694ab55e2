/*
 * Holds one icon entry's data: Arabic and English labels, font, opacity, image source, two boolean
 * flags and a Command. TitleList uses ArabicStr as its page title and passes EnglishStr to
 * FileReader.
 */
using Xamarin.Forms;

namespace MotonQasida.Tags
{
    public class MainIconsTag
    {
        public bool ChkShow { get; set; }
        public string ArabicStr { get; set; }
        public string EnglishStr { get; set; }
        public string fonttext { get; set; }
        public double opacity { get; set; }
        public ImageSource IconSource { get; set; }
        public Command IconEvent { get; set; }
        public bool Checked { get; set; }
    }
}
