/*
 * Holds four display strings and a font value as plain properties.
 */
namespace MotonQasida.Tags
{
    public class VoiceTag
    {
        public string text1 { get; set; }
        public string text2 { get; set; }
        public string text3 { get; set; }
        public string text4 { get; set; }
        public string fonttext { get; set; }
    }

}
