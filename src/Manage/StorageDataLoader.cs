using MotonQasida.GlobalVars;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MotonQasida.Manage
{
    /// <summary>
    /// Puts the catalogue the update downloaded in place of the built-in one.
    /// </summary>
    public class StorageDataLoader
    {
        /// <summary>
        /// When every file named in Vars.listFileServertoDownload is in the data folder, reads each
        /// into the Vars field of the same name and returns true. Otherwise, or when a file does not
        /// fit its field, nothing changes and it returns false.
        /// </summary>
        public bool LoadData()
        {
            if (!Vars.listFileServertoDownload.All(it => FileReader.FileExists(Path.Combine(Vars.MP3Path, Vars.DataFileName, it))))
                return false;

            // Every file is read before any field is set, so a bad file leaves the catalogue whole.
            Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
            try
            {
                foreach (string name in Vars.listFileServertoDownload)
                {
                    FieldInfo field = typeof(Vars).GetField(name);
                    values.Add(field, ReadField(name, field.FieldType));
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
                return false;
            }

            foreach (var kv in values)
                kv.Key.SetValue(null, kv.Value);

            Vars.ListQaseadArabicAll = Vars.ListQaseadArabic;
            Vars.ListQaseadEnglishAll = Vars.ListQaseadEnglish;
            return true;
        }

        /// <summary>
        /// A List&lt;string&gt; field takes one item per line. A Dictionary&lt;string, List&lt;T&gt;&gt; field
        /// takes one "key:item,item" line per key, each item read as T (string, int or bool).
        /// </summary>
        private object ReadField(string name, Type fieldType)
        {
            string[] lines = FileReader.ReadData(name);
            if (fieldType == typeof(List<string>))
                return lines.ToList();

            Type listType = fieldType.GetGenericArguments()[1];
            Type itemType = listType.GetGenericArguments()[0];
            IDictionary dic = (IDictionary)Activator.CreateInstance(fieldType);
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                IList list = (IList)Activator.CreateInstance(listType);
                foreach (string item in line.Substring(colon + 1).Split(','))
                    list.Add(Convert.ChangeType(item.Trim(), itemType, CultureInfo.InvariantCulture));
                dic.Add(line.Substring(0, colon).Trim(), list);
            }
            return dic;
        }
    }
}
