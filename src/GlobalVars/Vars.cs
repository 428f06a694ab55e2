/*
 * Holds the app's shared state as public static fields of one class: runtime flags, local and
 * server paths, download bookkeeping types, slots for UI controls and the built-in catalogue of
 * categories, readers and titles. The catalogue is a set of parallel tables that line up by
 * position or by key. The Arabic and English lists pair by index. Each category id maps to title
 * lists in both languages and to a list of numbers of the same length. Each English title id maps
 * to a list of reader ids and to a list of flags of the same length. The class has no methods, so
 * nothing here checks that these tables agree, and all initializers run once, when the class is
 * first touched, while every field stays writable afterward.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MotonQasida;
using MotonQasida.Manage;

namespace MotonQasida.GlobalVars
{
    /// <summary>
    /// Every member is public and static, and the class has no instance state, so the values form
    /// one app-wide store. A change made through any reference is visible to every other user of
    /// the class, and nothing here copies a value or takes a lock.
    /// </summary>
    public class Vars
    {
        //##############################################################
        //###### Global Vars
        //##############################################################

        public static List<string> listHiddenMoton = null;
        /// <summary>
        /// The class itself never assigns any of these flags after initialization. ReloadView,
        /// TalkBackRunning and UpdateRunning start false, while the two Android flags and
        /// LoadFromEmbeddedRes start true.
        /// </summary>
        public static bool ReloadView = false;
        public static bool TalkBackRunning = false;
        /// <summary>
        /// This is a bool, not a level number. Like AndroidSdkMore19 it defaults to true, so until
        /// something assigns it, any test on it takes the true branch.
        /// </summary>
        public static bool AndroidSdkAPILevel = true;
        public static bool AndroidSdkMore19 = true;
        public static bool LoadFromEmbeddedRes = true;
        public static bool UpdateRunning = false;
        /// <summary>
        /// Built once during type initialization by appending "/Qasaed/" to the platform's
        /// MyDocuments folder, so it always ends in "/" and a file name can be concatenated
        /// directly. For a documents folder of /data/docs the result is /data/docs/Qasaed/. The
        /// expression is not evaluated again, so a different folder takes effect only through an
        /// explicit reassignment.
        /// </summary>
        public static string MP3Path = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Qasaed/";
        /// <summary>
        /// Remote base for audio files. It ends in "/", so joining a relative file name is plain
        /// concatenation; without the slash, the name would be glued onto the last folder segment.
        /// </summary>
        public static string MP3ServerPath = "http://media.example/Qasaed/";
        /// <summary>
        /// Base URL for the web server's pages (GetData.php, SaveData.php); it ends in "/" so a
        /// page name can be appended.
        /// </summary>
        public static string WebServerPath = "https://www.qasida-server.example/";
        /// <summary>
        /// A separate remote base for data files, distinct from the audio base above. It also ends
        /// in "/" so names can be appended directly.
        /// </summary>
        public static string MP3ServerDataPath = "http://media.example/MotonData/";
        public static string MatenOpened = "";
        /// <summary>
        /// DataFileName, IconsFileName and TextFileName carry no folder and no extension, so any
        /// path or extension must be added where they are combined with a location.
        /// </summary>
        public static string DataFileName = "MotonData";
        public static string IconsFileName = "MotonIcons";
        public static string TextFileName = "MotonTextFiles";
        /// <summary>
        /// Starts null, and the class never creates a FileReader itself. Any access through this
        /// field needs it to have been assigned first, or a NullReferenceException follows.
        /// </summary>
        public static FileReader fileReader = null;

        /// <summary>
        /// A record for one download, holding a numeric Id, source and destination strings, a
        /// string result marker and a failure counter. It is a class, not a struct, so a record
        /// placed in a list is shared by reference, and an update through any reference changes the
        /// one object.
        /// </summary>
        public class ItemDownload
        {
            /// <summary>
            /// A plain int that defaults to 0, so a record whose Id was never set cannot be told
            /// apart from one deliberately given Id 0.
            /// </summary>
            public int Id;
            public string downloaded = "";
            /// <summary>
            /// UrlDownloadFrom and UrlSaveTo start as non-null strings, so concatenation and Length
            /// can be used on a fresh record before either is assigned.
            /// </summary>
            public string UrlDownloadFrom = "";
            public string UrlSaveTo = "";
            /// <summary>
            /// Starts at 0. Nothing in this type caps or resets it, so any retry limit has to be
            /// enforced by whatever increments it.
            /// </summary>
            public int CountFailed = 0;
        }
        /// <summary>
        /// Static slots for a single set of download controls, so only one progress display can be
        /// bound at a time, and assigning new controls replaces the references for every caller.
        /// All five start null. As Xamarin.Forms elements, they should be updated on the UI thread.
        /// </summary>
        public static class ItemDownloadView
        {
            /// <summary>
            /// Because the field is static, it keeps the view and its children reachable after the
            /// page that showed them is gone, until the field is set again.
            /// </summary>
            public static ContentView ProgressBarView;
            /// <summary>
            /// Xamarin.Forms ProgressBar.Progress takes a value from 0 to 1, so a percentage of 45
            /// must be set as 0.45.
            /// </summary>
            public static ProgressBar MyProgressBar;
            public static Label lbl_UpPerc;
            public static Label lbl_DownPerc;
            public static Button btn_Download;
        }
        /// <summary>
        /// Its 11 entries match, one for one and with the same spelling and case, the names of the
        /// 11 List and Dic catalogue fields declared below. Renaming one of those fields without
        /// updating this list, or the reverse, breaks that match. The three file names above are
        /// not part of this list.
        /// </summary>
        public static List<string> listFileServertoDownload = new List<string>()
        {
            "ListMotonArabic",
            "ListMotonEnglish",
            "ListQariArabic",
            "ListQariEnglish",
            "ListQaseadArabic",
            "ListQaseadEnglish",
            "DicListMotonArabic",
            "DicListMotonEnglish",
            "DicQaseadReaderIndex",
            "DicListMotonLength",
            "DicQaseadReaderIndexN"
        };





        /// <summary>
        /// Holds the same text as the root namespace declared above. It is a plain string, so
        /// renaming the namespace does not change it.
        /// </summary>
        public static string NameSpaceStr = "MotonQasida";

        /// <summary>
        /// Four font family names in a fixed order, so an index into this list picks a font.
        /// Reordering the list would make any stored index point at a different font.
        /// </summary>
        public static List<string> ListFonts = new List<string>()
        {
            "Droid Arabic Naskh",
            "Droid Arabic Kufi",
            "AlMamoun2015",
            ""
        };

        /// <summary>
        /// Category display names, 11 entries, paired by position with ListMotonEnglish. Inserting
        /// into one list without inserting into the other at the same index shifts every pairing
        /// after that point.
        /// </summary>
        public static List<string> ListMotonArabic = new List<string>()
        {
            "متون التّجويد",
            "متون القراءات",
            "متون الرّسم والضّبط",
            "متون عدّ الآي",
            "متون التّفسير",
            "متون اللّغة العربية",
            "متون في السّيرة النّبوية",
            "متون المتشابه",
            "متون علم الحديث",
            "متون العقيدة",
            "متون الفقه"
        };

        /// <summary>
        /// English category ids. Each one is also a key in DicListMotonEnglish, DicListMotonArabic
        /// and DicListMotonLength, and those dictionaries list their keys in this same order.
        /// Dictionary&lt;TKey,TValue&gt; does not promise an enumeration order, so code that needs
        /// this order should walk this list and look up each key.
        /// </summary>
        public static List<string> ListMotonEnglish = new List<string>()
        {
            "Tajweed",
            "Quran",
            "RasimAndSetting",
            "adAy",
            "Tafseer",
            "ArabicLang",
            "Sera",
            "Motashabeh",
            "Hadeth",
            "Aqeda",
            "Fiqh"
        };

        /// <summary>
        /// Reader display names, 12 entries, paired by position with ListQariEnglish.
        /// </summary>
        public static List<string> ListQariArabic = new List<string>()
        {
            "أيمن سويد",
            "طه الفهد",
            "سعد الغامدي",
            "مشاري العفاسي",
            "عبد الحكيم صوفي",
            "محمد بلال",
            "عبد العزيز الخزيم",
            "محمد المنشد",
            "عامر بهجت",
            "عبد الحميد القريو",
            "محمد الشريف",
            "السيد عبد السلام"
        };
        /// <summary>
        /// Reader ids, 12 entries. These strings are the values stored in DicQaseadReaderIndex, so
        /// renaming an id here leaves every matching occurrence there pointing at a name that no
        /// longer exists in this list.
        /// </summary>
        public static List<string> ListQariEnglish = new List<string>()
        {
            "Ayman",
            "Taha",
            "Saad",
            "Mashari",
            "AbdAlHakem",
            "MohammadBilal",
            "AbdAlzeezKhzaim",
            "MohammadMonshed",
            "AmerBahjat",
            "AbdAlHameedQerieo",
            "MohammadAlsharef",
            "SaiedAbdALsalam"
        };

        /// <summary>
        /// Arabic title names, 44 entries, paired by position with ListQaseadEnglish. The same
        /// strings reappear, grouped by category, in DicListMotonArabic, so a spelling change has
        /// to be made in both places for the texts to keep matching.
        /// </summary>
        public static List<string> ListQaseadArabic = new List<string>()
        {
            "تحفة الأطفال",
            "متن الجزرية",
            "نونية السخاوي",
            "السلسبيل الشافي",
            "لآلئ البيان في تجويد القرءان",
            "متن الشاطبيّة",
            "الدّرة المضيئة",
            "مِنْحَةُ مُولِي الْبِر",
            "طيبة النّشر",
            "تنقيح فتح الكريم",
            "بهجة الأرواح في أحكام رواية حفص من طريق المصباح",
            "التحفة الندية فيما زاد لقالون في طيبة النشر على الشاطبية",
            "عقيلة أتراب القصائد",
            "مورد الظّمآن في رسم أحرف القرءان",
            "ناظمة الزُّهْر",
            "الفرائد الحسان في عدِّ آي القرءان",
            "ألفية غريب القرءان",
            "متن الزمزمية",
            "متمّمة الزّمزميّة",
            "ألفية ابن مالك",
            "المقصود في علم الصرف",
            "ذات الشفا في سيرة النبي والخلفا",
            "الأرجوزة الميئية ذكر حال أشرف البرية",
            "هداية المرتاب وغاية الحفاظ والطلاب",
            "ألفية السّيوطي",
            "ألفية الحافظ العراقي في علوم الحديث",
            "منظومة سلّم الوصول",
            "الرحبية في الفرائض",
            "تسهيل الطرقات في نظم الورقات",
            "النظم الجَلِي في الفِقْهِ الحَنْبَلِي",
            "الدرر اللوامع في أصل مقرأ الإمام نافع",
            "ألفية الحافظ العراقي في علوم الحديث",
            "الهداية في علم الرواية",
            "المقدمة الآجرُّوميَّة",
            "منظومة البيقونية في مصطلح الحديث",
            "التحفة السمنودية",
            "منظومة الخاقانية",
            "منظومة المفيد في علم التجويد",
            "بهجة اللحاظ بما لحفص من رَوْضَة الحفاظ",
            "متن رسالة قصر المنفصل لحفص من طريق الطيبة",
            "منظومة القراءة بقصر المنفصل مع توسيط المتصل من طريق روضة الحفاظ لابن المعدل",
            "منظومة قصر المنفصل من طريق المصباح",
            "منظومة الفيل في رواية حفص من كتاب المصباح من طريق طيبة النشر",
            "متن القول المألوف في صفات الحروف"
        };


        /// <summary>
        /// English title ids, 44 entries, aligned with ListQaseadArabic by index; for example,
        /// index 5 is shatebia here and the matching Arabic title there. Each distinct id is a key
        /// in DicQaseadReaderIndex and DicQaseadReaderIndexN, and it appears under exactly one
        /// category in DicListMotonEnglish.
        /// </summary>
        public static List<string> ListQaseadEnglish = new List<string>()
        {
            "tohfa",
            "jasaryia",
            "alsakhawi",
            "salsabeel",
            "la2ebayan",
            "shatebia",
            "doraa",
            "minhamitwaly",
            "tayba",
            "fatehkareem",
            "bahjatalarwah",
            "tohfanadeya",
            "aqylaa",
            "mowridalthaman",
            "nathmitzohr",
            "fraedhesan",
            "gharebalquran",
            "zamzami",
            "motamimzamzami",
            "ibnmalik",
            "maqsoodsarf",
            "thatshefa",
            "orjoza",
            "hidayatmortab",
            "soyoty",
            "erakihadeeth",
            "solamwosol",
            "rahbya",
            "tasheeltorokat",
            "nathimjali",
            "dorarlawame3",
            "erakihadeeth",
            "hedayarewaya",
            "ajromia",
            "bayqonia",
            "samnodiya",
            "khaqani",
            "mofedtajweed",
            "bahjatallohath",
            "resaltqasermonfasel",
            "qeraetmonfaselmaatawasot",
            "qasermonfaselmisbah",
            "feelnasher",
            "qawolmalofhrof"
        };

        /// <summary>
        /// Receives the same List object as ListQaseadArabic, not a copy. Adding, removing or
        /// reordering through either name changes both, until one of the two fields is assigned a
        /// different list, after which they are independent.
        /// </summary>
        public static List<string> ListQaseadArabicAll = ListQaseadArabic;

        /// <summary>
        /// Shares its list object with ListQaseadEnglish, so the contents and Count of the two
        /// always agree while neither field is reassigned. For example, removing one title through
        /// ListQaseadEnglish drops Count here from 44 to 43 as well.
        /// </summary>
        public static List<string> ListQaseadEnglishAll = ListQaseadEnglish;


        /// <summary>
        /// Maps each category id to its English title ids, which form a subset of
        /// ListQaseadEnglish; all 43 distinct ids appear, each under exactly one category. A
        /// title's position in its category list links it to the entry at the same position under
        /// the same key in DicListMotonArabic and DicListMotonLength. For example, Tajweed index 5
        /// is samnodiya here, the matching Arabic title there and 237 in the length table.
        /// Collection initializers call Add, so a repeated key would make the type initializer
        /// throw and leave the whole class unusable.
        /// </summary>
        public static Dictionary<string, List<string>> DicListMotonEnglish = new Dictionary<string, List<string>>()
        {
            {
                "Tajweed",
                new List<string>()
                {
                    "tohfa",
                    "jasaryia",
                    "alsakhawi",
                    "salsabeel",
                    "la2ebayan",
                    "samnodiya",
                    "khaqani",
                    "mofedtajweed",
                    "qawolmalofhrof"
                }
            },
            {
                "Quran",
                new List<string>()
                {
                    "shatebia",
                    "doraa",
                    "minhamitwaly",
                    "tayba",
                    "fatehkareem",
                    "bahjatalarwah",
                    "tohfanadeya",
                    "dorarlawame3",
                    "bahjatallohath",
                    "resaltqasermonfasel",
                    "qeraetmonfaselmaatawasot",
                    "qasermonfaselmisbah",
                    "feelnasher"
                }
            },
            {
                "RasimAndSetting",
                new List<string>()
                {
                    "aqylaa",
                    "mowridalthaman"
                }
            },
            {
                "adAy",
                new List<string>()
                {
                    "nathmitzohr",
                    "fraedhesan"
                }
            },
            {
                "Tafseer",
                new List<string>()
                {
                    "gharebalquran",
                    "zamzami",
                    "motamimzamzami"
                }
            },
            {
                "ArabicLang",
                new List<string>()
                {
                    "ibnmalik",
                    "maqsoodsarf",
                    "ajromia"
                }
            },
            {
                "Sera",
                new List<string>()
                {
                    "thatshefa",
                    "orjoza"
                }
            },
            {
                "Motashabeh",
                new List<string>()
                {
                    "hidayatmortab"
                }
            },
            {
                "Hadeth",
                new List<string>()
                {
                    "soyoty",
                    "erakihadeeth",
                    "hedayarewaya",
                    "bayqonia"
                }
            },
            {
                "Aqeda",
                new List<string>()
                {
                    "solamwosol",
                }
            },
            {
                "Fiqh",
                new List<string>()
                {
                    "rahbya",
                    "tasheeltorokat",
                    "nathimjali"
                }
            }
        };


        /// <summary>
        /// Uses the same English category ids as keys; only the values are Arabic. Each value list
        /// has the same length as its English counterpart, for example 13 under Quran. A trailing
        /// comma after the last element, as under Quran and RasimAndSetting, is legal C# and adds
        /// no entry.
        /// </summary>
        public static Dictionary<string, List<string>> DicListMotonArabic = new Dictionary<string, List<string>>()
        {
            {
                "Tajweed",
                new List<string>()
                {
                    "تحفة الأطفال",
                    "متن الجزرية",
                    "نونية السخاوي",
                    "السلسبيل الشافي",
                    "لآلئ البيان في تجويد القرءان",
                    "التحفة السمنودية",
                    "منظومة الخاقانية",
                    "منظومة المفيد في علم التجويد",
                    "متن القول المألوف في صفات الحروف"
                }
            },
            {
                "Quran",
                new List<string>()
                {
                    "متن الشاطبيّة",
                    "الدّرة المضيئة",
                    "مِنْحَةُ مُولِي الْبِر",
                    "طيبة النّشر",
                    "تنقيح فتح الكريم",
                    "بهجة الأرواح في أحكام رواية حفص من طريق المصباح",
                    "التحفة الندية فيما زاد لقالون في طيبة النشر على الشاطبية",
                    "الدرر اللوامع في أصل مقرأ الإمام نافع",
                    "بهجة اللحاظ بما لحفص من رَوْضَة الحفاظ",
                    "متن رسالة قصر المنفصل لحفص من طريق الطيبة",
                    "منظومة القراءة بقصر المنفصل مع توسيط المتصل من طريق روضة الحفاظ لابن المعدل",
                    "منظومة قصر المنفصل من طريق المصباح",
                    "منظومة الفيل في رواية حفص من كتاب المصباح من طريق طيبة النشر",
                }
            },
            {
                "RasimAndSetting",
                new List<string>()
                {
                    "عقيلة أتراب القصائد",
                    "مورد الظّمآن في رسم أحرف القرءان",
                }
            },
            {
                "adAy",
                new List<string>()
                {
                    "ناظمة الزُّهْر",
                    "الفرائد الحسان في عدِّ آي القرءان"
                }
            },
            {
                "Tafseer",
                new List<string>()
                {
                    "ألفية غريب القرءان",
                    "متن الزمزمية",
                    "متمّمة الزّمزميّة"
                }
            },
            {
                "ArabicLang",
                new List<string>()
                {
                    "ألفية ابن مالك",
                    "المقصود في علم الصرف",
                    "المقدمة الآجرُّوميَّة"
                }
            },
            {
                "Sera",
                new List<string>()
                {
                    "ذات الشفا في سيرة النبي والخلفا",
                    "الأرجوزة الميئية ذكر حال أشرف البرية"
                }
            },
            {
                "Motashabeh",
                new List<string>()
                {
                    "هداية المرتاب وغاية الحفاظ والطلاب"
                }
            },
            {
                "Hadeth",
                new List<string>()
                {
                    "ألفية السّيوطي",
                    "ألفية الحافظ العراقي في علوم الحديث",
                    "الهداية في علم الرواية",
                    "منظومة البيقونية في مصطلح الحديث"
                }
            },
            {
                "Aqeda",
                new List<string>()
                {
                    "منظومة سلّم الوصول"
                }
            },
            {
                "Fiqh",
                new List<string>()
                {
                    "الرحبية في الفرائض",
                    "تسهيل الطرقات في نظم الورقات",
                    "النظم الجَلِي في الفِقْهِ الحَنْبَلِي"
                }
            }
        };


        /// <summary>
        /// Holds one int per title, aligned by key and position with the two title dictionaries, so
        /// DicListMotonLength["Hadeth"][1] is 1002 and belongs to erakihadeeth. C# has no octal
        /// literals, so leading zeros are ignored: 0009 is 9, 022 is 22 and 057 is 57. A title
        /// added without a matching number here has no entry at its index, and reading that index
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static Dictionary<string, List<int>> DicListMotonLength = new Dictionary<string, List<int>>()
        {
            {
                "Tajweed",
                new List<int>()
                {
                    61,
                    109,
                    64,
                    256,
                    201,
                    237,
                    51,
                    193,
                    35
                }
            },
            {
                "Quran",
                new List<int>()
                {
                    1173,
                    241,
                    144,
                    1015,
                    463,
                    0009,
                    0022,
                    242,
                    022,
                    0015,
                    0015,
                    011,
                    022
                }
            },
            {
                "RasimAndSetting",
                new List<int>()
                {
                    299,
                    608
                }
            },
            {
                "adAy",
                new List<int>()
                {
                    297,
                    130
                }
            },
            {
                "Tafseer",
                new List<int>()
                {
                    1045,
                    158,
                    057
                }
            },
            {
                "ArabicLang",
                new List<int>()
                {
                    1002,
                    113,
                    154
                }
            },
            {
                "Sera",
                new List<int>()
                {
                    517,
                    100
                }
            },
            {
                "Motashabeh",
                new List<int>()
                {
                    431
                }
            },
            {
                "Hadeth",
                new List<int>()
                {
                    994,
                    1002,
                    373,
                    34
                }
            },
            {
                "Aqeda",
                new List<int>()
                {
                    290
                }
            },
            {
                "Fiqh",
                new List<int>()
                {
                    176,
                    211,
                    970
                }
            }
        };

        /// <summary>
        /// Maps each English title id to the reader ids from ListQariEnglish listed for it; for
        /// example, jasaryia has three readers and alsakhawi has one. Three titles (hidayatmortab,
        /// qasermonfaselmisbah and feelnasher) hold a single empty string instead of an empty list,
        /// so their Count is 1, not 0. The extra key All lists all 12 reader ids in ListQariEnglish
        /// order and has no counterpart in DicQaseadReaderIndexN.
        /// </summary>
        public static Dictionary<string, List<string>> DicQaseadReaderIndex = new Dictionary<string, List<string>>()
        {
            {
                "tohfa",
                new List<string> {
                    "Ayman",
                    "Taha",
                    "Saad",
                    "AbdAlHakem"
                }
            },
            {
                "jasaryia",
                new List<string> {
                    "Ayman",
                    "Taha",
                    "Saad"
                }
            },
            {
                "alsakhawi",
                new List<string> {
                    "Taha"
                }
            },
            {
                "aqylaa",
                new List<string> {
                    "Ayman",
                    "Taha"
                }
            },
            {
                "shatebia",
                new List<string> {
                    "Ayman",
                    "Taha",
                    "Mashari"
                }
            },
            {
                "doraa",
                new List<string> {
                    "Ayman",
                    "Taha",
                    "MohammadMonshed"
                }
            },
            {
                "tayba",
                new List<string> {
                    "Ayman",
                    "Taha"
                }
            },
            {
                "nathmitzohr",
                new List<string> {
                    "Taha"
                }
            },
            {
                "minhamitwaly",
                new List<string> {
                    "Taha"
                }
            },
            {
                "gharebalquran",
                new List<string> {
                    "Taha"
                }
            },
            {
                "salsabeel",
                new List<string> {
                    "Taha"
                }
            },
            {
                "ibnmalik",
                new List<string> {
                    "Taha"
                }
            },
            {
                "fatehkareem",
                new List<string> {
                    "Taha"
                }
            },
            {
                "thatshefa",
                new List<string> {
                    "Taha"
                }
            },
            {
                "fraedhesan",
                new List<string> {
                    "Taha"
                }
            },
            {
                "mowridalthaman",
                new List<string> {
                    "Taha"
                }
            },
            {
                "hidayatmortab",
                new List<string> {
                    ""
                }
            },
            {
                "soyoty",
                new List<string> {
                    "Taha"
                }
            },
            {
                "solamwosol",
                new List<string> {
                    "Taha"
                }
            },
            {
                "orjoza",
                new List<string> {
                    "MohammadBilal",
                    "AbdAlzeezKhzaim"
                }
            },
            {
                "rahbya",
                new List<string> {
                    "Taha"
                }
            },
            {
                "la2ebayan",
                new List<string> {
                    "Taha"
                }
            },
            {
                "zamzami",
                new List<string> {
                    "Taha"
                }
            },
            {
                "bahjatalarwah",
                new List<string> {
                    "Taha"
                }
            },
            {
                "maqsoodsarf",
                new List<string> {
                    "Taha"
                }
            },
            {
                "tasheeltorokat",
                new List<string> {
                    "Taha"
                }
            },
            {
                "nathimjali",
                new List<string> {
                    "AmerBahjat"
                }
            },
            {
                "motamimzamzami",
                new List<string> {
                    "AbdAlHameedQerieo"
                }
            },
            {
                "tohfanadeya",
                new List<string> {
                    "Taha",
                    "MohammadAlsharef"
                }
            },
            {
                "dorarlawame3",
                new List<string> {
                    "Taha"
                }
            },
            {
                "erakihadeeth",
                new List<string> {
                    "Taha"
                }
            },
            {
                "hedayarewaya",
                new List<string> {
                    "Taha"
                }
            },
            {
                "ajromia",
                new List<string> {
                    "AbdAlHameedQerieo",
                    "Taha"
                }
            },
            {
                "bayqonia",
                new List<string> {
                    "Taha"
                }
            },
            {
                "samnodiya",
                new List<string> {
                    "SaiedAbdALsalam"
                }
            },
            {
                "khaqani",
                new List<string> {
                    "Taha"
                }
            },
            {
                "mofedtajweed",
                new List<string> {
                    "Taha"
                }
            },
            {
                "bahjatallohath",
                new List<string> {
                    "Taha"
                }
            },
            {
                "resaltqasermonfasel",
                new List<string> {
                    "Taha"
                }
            },
            {
                "qeraetmonfaselmaatawasot",
                new List<string> {
                    "Taha"
                }
            },
            {
                "qasermonfaselmisbah",
                new List<string> {
                    ""
                }
            },
            {
                "feelnasher",
                new List<string> {
                    ""
                }
            },
            {
                "qawolmalofhrof",
                new List<string> {
                    "Taha"
                }
            },
            {
                "All",
                new List<string> {
                    "Ayman",
                    "Taha",
                    "Saad",
                    "Mashari",
                    "AbdAlHakem",
                    "MohammadBilal",
                    "AbdAlzeezKhzaim",
                    "MohammadMonshed",
                    "AmerBahjat",
                    "AbdAlHameedQerieo",
                    "MohammadAlsharef",
                    "SaiedAbdALsalam"
                }
            }
        };



        /// <summary>
        /// Holds one bool per reader for each title. It has the same 43 title keys as
        /// DicQaseadReaderIndex and, checked key by key, the same list length, so flag i belongs to
        /// reader i of that title; tohfa, for example, has four readers and four flags. Every flag
        /// starts false. There is no All key here, so the indexer throws KeyNotFoundException for
        /// All, where TryGetValue would return false.
        /// </summary>
        public static Dictionary<string, List<bool>> DicQaseadReaderIndexN = new Dictionary<string, List<bool>>()
        {
            {
                "tohfa",
                new List<bool> {
                    false,
                    false,
                    false,
                    false
                }
            },
            {
                "jasaryia",
                new List<bool> {
                    false,
                    false,
                    false
                }
            },
            {
                "alsakhawi",
                new List<bool> {
                    false
                }
            },
            {
                "aqylaa",
                new List<bool> {
                    false,
                    false
                }
            },
            {
                "shatebia",
                new List<bool> {
                    false,
                    false,
                    false
                }
            },
            {
                "doraa",
                new List<bool> {
                    false,
                    false,
                    false
                }
            },
            {
                "tayba",
                new List<bool> {
                    false,
                    false
                }
            },
            {
                "nathmitzohr",
                new List<bool> {
                    false
                }
            },
            {
                "minhamitwaly",
                new List<bool> {
                    false
                }
            },
            {
                "gharebalquran",
                new List<bool> {
                    false
                }
            },
            {
                "salsabeel",
                new List<bool> {
                    false
                }
            },
            {
                "ibnmalik",
                new List<bool> {
                    false
                }
            },
            {
                "fatehkareem",
                new List<bool> {
                    false
                }
            },
            {
                "thatshefa",
                new List<bool> {
                    false
                }
            },
            {
                "fraedhesan",
                new List<bool> {
                    false
                }
            },
            {
                "mowridalthaman",
                new List<bool> {
                    false
                }
            },
            {
                "hidayatmortab",
                new List<bool> {
                    false
                }
            },
            {
                "soyoty",
                new List<bool> {
                    false
                }
            },
            {
                "solamwosol",
                new List<bool> {
                    false
                }
            },
            {
                "orjoza",
                new List<bool> {
                    false,
                    false
                }
            },
            {
                "rahbya",
                new List<bool> {
                    false
                }
            },
            {
                "la2ebayan",
                new List<bool> {
                    false
                }
            },
            {
                "zamzami",
                new List<bool> {
                    false
                }
            },
            {
                "bahjatalarwah",
                new List<bool> {
                    false
                }
            },
            {
                "maqsoodsarf",
                new List<bool> {
                    false
                }
            },
            {
                "tasheeltorokat",
                new List<bool> {
                    false
                }
            },
            {
                "nathimjali",
                new List<bool> {
                    false
                }
            },
            {
                "motamimzamzami",
                new List<bool> {
                    false
                }
            },
            {
                "tohfanadeya",
                new List<bool> {
                    false,
                    false
                }
            },
            {
                "dorarlawame3",
                new List<bool> {
                    false
                }
            },
            {
                "erakihadeeth",
                new List<bool> {
                    false
                }
            },
            {
                "hedayarewaya",
                new List<bool> {
                    false
                }
            },
            {
                "ajromia",
                new List<bool> {
                    false,
                    false
                }
            },
            {
                "bayqonia",
                new List<bool> {
                    false
                }
            },
            {
                "samnodiya",
                new List<bool> {
                    false
                }
            },
            {
                "khaqani",
                new List<bool> {
                    false
                }
            },
            {
                "mofedtajweed",
                new List<bool> {
                    false
                }
            },
            {
                "bahjatallohath",
                new List<bool> {
                    false
                }
            },
            {
                "resaltqasermonfasel",
                new List<bool> {
                    false
                }
            },
            {
                "qeraetmonfaselmaatawasot",
                new List<bool> {
                    false
                }
            },
            {
                "qasermonfaselmisbah",
                new List<bool> {
                    false
                }
            },
            {
                "feelnasher",
                new List<bool> {
                    false
                }
            },
            {
                "qawolmalofhrof",
                new List<bool> {
                    false
                }
            }
        };


        /// <summary>
        /// Four Arabic option labels, selected by an index from 0 to 3, so reordering changes which
        /// label a given index shows. The (x) and (y) in the last label are plain text and are not
        /// filled in by this class.
        /// </summary>
        public static List<string> ListLoopingString = new List<string>()
        {
            "بدون تكرار",
            "تكرار بيت واحد",
            "تكرار الموضوع",
            "تكرار الأبيات من (x) إلى (y)"
        };

        /// <summary>
        /// Starts as an empty list rather than null, so Add and Count work at once. It is a
        /// separate object from DicListMotonLength, and nothing in this class fills it, so it stays
        /// empty until values are added.
        /// </summary>
        public static List<int> ListLength = new List<int>();





    }
}
