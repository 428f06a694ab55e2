/*
 * A drawer group that is itself an observable collection of MainIconsTag items, carrying its own
 * display strings, font, opacity, arrow image, flags and a Command.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace MotonQasida.Tags
{
    public class DrawerRightTag : ObservableCollection<MainIconsTag>
    {
        public bool ChkShow { get; set; }
        public string ArabicStr { get; set; }
        public string EnglishStr { get; set; }
        public string fonttext { get; set; }
        public double opacity { get; set; }
        public ImageSource ImageArrow { get; set; }
        /// <summary>
        /// Exposes the group itself under a property name for binding.
        /// </summary>
        public ObservableCollection<MainIconsTag> listMoton
        {
            get { return this; }
        }
        public Command evenhandler { get; set; }
        public bool Checked { get; set; }
    }

}
