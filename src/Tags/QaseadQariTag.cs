/*
 * Holds Arabic and English text plus an integer length, and can copy itself.
 */
using System;

namespace MotonQasida.Tags
{
    public class QaseadQariTag : ICloneable
    {
        public string ArabicText { get; set; }
        public string EnglishText { get; set; }

        public int length { get; set; }

        /// <summary>
        /// A shallow copy is enough because the fields are immutable strings and an int.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
