// Stand-in for the SimpleJSON library's JSONArray (not available here): a JSON array of nodes.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazyCreator(this); }
            set
            {
                if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value;
                else list.Add(value);
            }
        }

        // A string key on an array reads as missing and appends on assignment.
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { list.Add(value); }
        }

        public override int Count { get { return list.Count; } }

        public override IEnumerable<JSONNode> Childs
        {
            get { foreach (JSONNode node in list.ToArray()) yield return node; }
        }

        public override void Add(string aKey, JSONNode aItem) { list.Add(aItem); }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                JSONClass.WriteChild(sb, list[i]);
            }
            sb.Append(']');
        }
    }
}
