// Stand-in for the SimpleJSON library's JSONData (not available here): a leaf value kept as its text (numbers and booleans included).
using System.Text;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        string data;

        /// <summary>
        /// Null is kept as "" here, whereas SimpleJSON's JSONData keeps null.
        /// </summary>
        public JSONData(string aData) { data = aData ?? ""; }

        public override string Value
        {
            get { return data; }
            set { data = value ?? ""; }
        }

        // Written as a JSON string, quotes included (the game strips them from ToString()).
        internal override void WriteTo(StringBuilder sb) { WriteString(sb, data); }
    }
}
