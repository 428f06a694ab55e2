/*
 * Bundles two QaseadQariTag objects in one value, with no behaviour.
 */
namespace MotonQasida.Tags
{
    public class DownLoadTag
    {
        public QaseadQariTag QariObj { get; set; }
        public QaseadQariTag QaseadObj { get; set; }
    }
}
