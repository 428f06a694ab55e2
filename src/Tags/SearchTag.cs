/*
 * Groups the verse hits for one title under that title's text, for a grouped search result list.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace MotonQasida.Tags
{
    public class SearchTag : List<AbyatTag>
    {
        public string SearchtextTitle { get; set; }
        public List<AbyatTag> listAbyat
        {
            get { return this; }
        }

        public Command evenhandler { get; set; }
    }

}
