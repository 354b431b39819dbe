// Stand-in for the SimpleJSON library's JSONLazyCreator (not available here): the placeholder node read for a missing key or index.
using System.Text;

namespace SimpleJSON
{
    // The placeholder read for a missing key or index: Value "", equal to null; assigning to it or into it creates it in its parent.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode parent;
        readonly string key;
        JSONNode created;

        public JSONLazyCreator(JSONNode parent) : this(parent, null) { }

        public JSONLazyCreator(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        JSONNode Create(JSONNode node)
        {
            if (created != null) return created;
            created = node;
            if (parent != null) parent.Add(key, node);
            parent = null;
            return node;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { (created ?? Create(new JSONArray())).Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { (created ?? Create(new JSONClass())).Add(aKey, value); }
        }

        /// <summary>
        /// An empty key creates an array here; SimpleJSON's lazy creator always creates an object
        /// for a keyed Add.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            (created ?? Create(string.IsNullOrEmpty(aKey) ? (JSONNode)new JSONArray() : new JSONClass())).Add(aKey, aItem);
        }

        public override string Value
        {
            get { return ""; }
            set
            {
                if (created != null) created.Value = value;
                else Create(new JSONData(value));
            }
        }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }
}
