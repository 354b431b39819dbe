// Stand-in for the Boo runtime's Boo.Lang.Hash (not available here): Boo's hash literal type, a plain Hashtable.
using System;
using System.Collections;

namespace Boo.Lang
{
    [Serializable]
    public class Hash : Hashtable
    {
        public Hash() { }
        public Hash(IDictionary other) : base(other) { }

        public override object Clone() { return new Hash(this); }
    }
}
