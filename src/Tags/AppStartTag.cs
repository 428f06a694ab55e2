/*
 * Pairs an Arabic string with its English counterpart as plain properties.
 */
namespace MotonQasida.Tags
{
    public class AppStartTag
    {
        public string ArabicStr { get; set; }
        public string EnglishStr { get; set; }
    }

}
