// Stand-in for the SimpleJSON library's JSONClass (not available here): a JSON object, its keys kept in insertion order.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        readonly List<string> keys = new List<string>();
        readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return aKey != null && values.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            // An index out of range gives a placeholder that equals null here. SimpleJSON's
            // JSONClass returns null itself, and its setter ignores such an index instead of
            // appending.
            get { return aIndex >= 0 && aIndex < keys.Count ? values[keys[aIndex]] : new JSONLazyCreator(this); }
            set
            {
                if (aIndex >= 0 && aIndex < keys.Count) values[keys[aIndex]] = value;
                else Add(null, value);
            }
        }

        public override int Count { get { return keys.Count; } }

        public override IEnumerable<JSONNode> Childs
        {
            get { foreach (string key in keys.ToArray()) yield return values[key]; }
        }

        public override IEnumerable<string> Keys { get { return keys.ToArray(); } }

        // A key already present is replaced in place; a null or empty key gets a fresh unique name.
        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) aKey = System.Guid.NewGuid().ToString();
            if (!values.ContainsKey(aKey)) keys.Add(aKey);
            values[aKey] = aItem;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, keys[i]);
                sb.Append(':');
                WriteChild(sb, values[keys[i]]);
            }
            sb.Append('}');
        }

        internal static void WriteChild(StringBuilder sb, JSONNode node)
        {
            if (ReferenceEquals(node, null)) sb.Append("null");
            else node.WriteTo(sb);
        }
    }
}
