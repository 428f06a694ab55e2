/*
 * Exposes a single command, Item1Command, that calls Item1Method when executed.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace MotonQasida.ViewModels
{
    public class MainPageViewModel
    {
        /// <summary>
        /// The internal setter lets only code in this assembly replace the command.
        /// </summary>
        public ICommand Item1Command { internal set; get; }

        public MainPageViewModel()
        {

            Item1Command = new Command(() => { Item1Method(); });
        }

        void Item1Method()
        {

        }
    }
}
