// Stand-in for the SimpleJSON library's JSONNode and JSON (not available here): a parsed JSON tree whose leaves keep their text, as the old SimpleJSON API does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }

    public abstract class JSONNode : IEnumerable
    {
        // Reading a missing child gives a placeholder that equals null; assigning into it creates the child.
        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count { get { return 0; } }

        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public void Add(JSONNode aItem) { Add(null, aItem); }

        // Enumerating a node yields its child nodes.
        public virtual IEnumerator GetEnumerator()
        {
            foreach (JSONNode child in Childs) yield return child;
        }

        public virtual int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                double d;
                // SimpleJSON's AsInt gives 0 for any text that int.TryParse rejects. This stub
                // also accepts a decimal within int range and truncates it: "3.7" gives 3 here but
                // 0 there, and "-3.7" gives -3 here.
                return TryParseDouble(Value, out d) && d > int.MinValue - 1.0 && d < int.MaxValue + 1.0 ? (int)d : 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get
            {
                float f;
                // This parses with the invariant culture. SimpleJSON's AsFloat calls
                // float.TryParse with the current culture, so "1.5" can read differently there
                // under a culture that uses a comma for decimals.
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        static bool TryParseDouble(string s, out double d)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            // Here any placeholder counts as null on either side, so two distinct placeholders are
            // equal, and so are null and a placeholder in either order. SimpleJSON only counts a
            // placeholder equal to null when it is compared against a null.
            bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
            bool bNull = ReferenceEquals(b, null) || b is JSONLazyCreator;
            return aNull && bNull;
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }

        public override int GetHashCode() { return base.GetHashCode(); }

        // Compact JSON text; every leaf is written as a JSON string, which Parse reads back to the same text.
        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null) throw new ArgumentNullException("aJSON");
            return new JSONParser(aJSON).ParseDocument();
        }
    }

    // Parser: objects, arrays, quoted strings with escapes; any other token (numbers, true, false, null) is kept as its text. A trailing comma is tolerated.
    sealed class JSONParser
    {
        readonly string text;
        int pos;

        public JSONParser(string text) { this.text = text; }

        public JSONNode ParseDocument()
        {
            SkipWhitespace();
            if (pos >= text.Length) return null;
            JSONNode root = ParseValue();
            SkipWhitespace();
            if (pos < text.Length) throw Error("Unexpected text after the JSON value");
            return root;
        }

        JSONNode ParseValue()
        {
            SkipWhitespace();
            if (pos >= text.Length) throw Error("Unexpected end of JSON text");
            char c = text[pos];
            if (c == '{') return ParseObject();
            if (c == '[') return ParseArray();
            if (c == '"') return new JSONData(ParseString());
            return new JSONData(ParseBareToken());
        }

        JSONClass ParseObject()
        {
            var node = new JSONClass();
            pos++;
            SkipWhitespace();
            if (Peek() == '}') { pos++; return node; }
            while (true)
            {
                SkipWhitespace();
                if (Peek() == '}') { pos++; return node; }
                string key = Peek() == '"' ? ParseString() : ParseBareToken();
                SkipWhitespace();
                Expect(':');
                node[key] = ParseValue();
                SkipWhitespace();
                char c = Next();
                if (c == '}') return node;
                if (c != ',') throw Error("Expected ',' or '}'");
            }
        }

        JSONArray ParseArray()
        {
            var node = new JSONArray();
            pos++;
            SkipWhitespace();
            if (Peek() == ']') { pos++; return node; }
            while (true)
            {
                SkipWhitespace();
                if (Peek() == ']') { pos++; return node; }
                node.Add(ParseValue());
                SkipWhitespace();
                char c = Next();
                if (c == ']') return node;
                if (c != ',') throw Error("Expected ',' or ']'");
            }
        }

        string ParseString()
        {
            var sb = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= text.Length) throw Error("Unterminated string");
                char c = text[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= text.Length) throw Error("Unterminated string");
                char e = text[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > text.Length) throw Error("Bad \\u escape");
                        sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }

        string ParseBareToken()
        {
            int start = pos;
            while (pos < text.Length && "{}[],:\"".IndexOf(text[pos]) < 0) pos++;
            string token = text.Substring(start, pos - start).Trim();
            if (token.Length == 0) throw Error("Expected a value");
            return token;
        }

        void SkipWhitespace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        char Peek() { return pos < text.Length ? text[pos] : '\0'; }

        char Next()
        {
            if (pos >= text.Length) throw Error("Unexpected end of JSON text");
            return text[pos++];
        }

        void Expect(char c)
        {
            if (Next() != c) throw Error("Expected '" + c + "'");
        }

        Exception Error(string message)
        {
            return new FormatException("JSON Parse: " + message + " at position " + pos);
        }
    }
}
