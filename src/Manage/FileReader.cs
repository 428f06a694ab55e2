using MotonQasida.GlobalVars;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MotonQasida.Manage
{
    /// <summary>
    /// Reads the files the update stores under Vars.MP3Path. An instance is one opened text: its
    /// sections with their half-verses and verse numbers, and the reciter to play it with.
    /// </summary>
    public class FileReader
    {
        /// <summary>
        /// Section title -> its half-verses in order; items 2k and 2k+1 are one verse.
        /// </summary>
        public Dictionary<string, List<string>> DicTitles = new Dictionary<string, List<string>>();
        /// <summary>
        /// Section title -> the numbers of its verses, counted from 1 through the whole text.
        /// </summary>
        public Dictionary<string, List<int>> DicTitlesCount = new Dictionary<string, List<int>>();
        public string Qaseada;
        public string Reader;

        /// <summary>
        /// Opens a text by English name: the downloaded file if there is one, else the embedded
        /// copy. It becomes Vars.fileReader, which the section, verse and download pages read.
        /// </summary>
        public FileReader(string qaseda)
        {
            Qaseada = qaseda;
            string text;
            try
            {
                text = ReadTextFilesAsText(qaseda + ".txt");
            }
            catch
            {
                using (StreamReader stream = new StreamReader(typeof(FileReader).GetTypeInfo().Assembly.
                    GetManifestResourceStream(Vars.NameSpaceStr + ".TextFiles." + qaseda + ".txt")))
                {
                    text = stream.ReadToEnd();
                }
            }

            // A line starting with '#' begins a section; every other non-blank line is a
            // half-verse, and the first half of each pair takes the next verse number.
            string title = "";
            int verse = 0;
            foreach (string item in text.Split('\n'))
            {
                string line = item.Trim();
                if (line.Length == 0) continue;
                if (line.StartsWith("#"))
                {
                    title = line.Substring(1).Trim();
                    continue;
                }
                if (!DicTitles.ContainsKey(title))
                {
                    DicTitles.Add(title, new List<string>());
                    DicTitlesCount.Add(title, new List<int>());
                }
                DicTitles[title].Add(line);
                if (DicTitles[title].Count % 2 == 1)
                    DicTitlesCount[title].Add(++verse);
            }

            // The saved reciter for this text, else the first one it has.
            Reader = SharedPrefrence.GetReaderString(qaseda);
            if (string.IsNullOrEmpty(Reader) && Vars.DicQaseadReaderIndex.ContainsKey(qaseda))
                Reader = Vars.DicQaseadReaderIndex[qaseda][0];

            Vars.fileReader = this;
            Vars.MatenOpened = qaseda;
        }

        /// <summary>
        /// The non-blank lines of a downloaded data file (MP3Path/MotonData/name), one item each;
        /// throws when the file is absent.
        /// </summary>
        public static string[] ReadData(string name)
        {
            return File.ReadAllLines(Path.Combine(Vars.MP3Path, Vars.DataFileName, name))
                .Select(it => it.Trim()).Where(it => it.Length > 0).ToArray();
        }

        /// <summary>
        /// A downloaded text file, e.g. "AboutApp.txt"; throws when it is absent.
        /// </summary>
        public static string ReadTextFilesAsText(string fileName)
        {
            return File.ReadAllText(Path.Combine(Vars.MP3Path, Vars.TextFileName, fileName));
        }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }
    }
}
