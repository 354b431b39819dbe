// Stand-in for the Boo runtime's Boo.Lang.Hash (not available here): Boo's hash literal type, a plain Hashtable.
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace Boo.Lang
{
    [Serializable]
    public class Hash : Hashtable
    {
        public Hash() { }
        public Hash(bool caseInsensitive) : base(caseInsensitive ? StringComparer.OrdinalIgnoreCase : null) { }
        public Hash(IDictionary other) : base(other) { }
        protected Hash(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override object Clone() { return new Hash(this); }
    }
}
