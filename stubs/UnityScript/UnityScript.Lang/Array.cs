// Stand-in for the UnityScript runtime's UnityScript.Lang.Array (not available here): UnityScript's growable, untyped JavaScript-style array.
using System;
using System.Collections;
using System.Text;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    [Serializable]
    public class Array : CollectionBase, ICoercible
    {
        public Array() { }

        public Array(IEnumerable collection)
        {
            if (collection is string) InnerList.Add(collection);
            else AddRange(collection);
        }

        // A single enumerable argument is spread, as UnityScript does.
        public Array(params object[] items)
        {
            if (items.Length == 1 && items[0] is IEnumerable && !(items[0] is string)) AddRange((IEnumerable)items[0]);
            else AddRange(items);
        }

        public static implicit operator Array(System.Array a)
        {
            return a == null ? null : new Array(a);
        }

        public int length
        {
            get { return Count; }
            set
            {
                EnsureCapacity(value);
                if (value < Count) InnerList.RemoveRange(value, InnerList.Count - value);
            }
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
            set
            {
                EnsureCapacity(index + 1);
                InnerList[index] = value;
            }
        }

        public object Coerce(Type toType)
        {
            return toType.IsArray ? ToBuiltin(toType.GetElementType()) : (object)this;
        }

        // A typed System.Array of the elements (element type `type`).
        public System.Array ToBuiltin(Type type) { return InnerList.ToArray(type); }

        public int Push(object value)
        {
            InnerList.Add(value);
            return InnerList.Count;
        }

        // A new Array: these elements followed by those of each collection given.
        public Array Concat(ICollection value, params object[] items)
        {
            var result = new Array(InnerList);
            result.InnerList.AddRange(value);
            foreach (ICollection item in items) result.InnerList.AddRange(item);
            return result;
        }

        public Array Sort()
        {
            InnerList.Sort();
            return this;
        }

        public string Join(string separator)
        {
            var sb = new StringBuilder();
            bool first = true;
            foreach (object item in InnerList)
            {
                if (!first) sb.Append(separator);
                sb.Append(item);
                first = false;
            }
            return sb.ToString();
        }

        public override string ToString() { return Join(","); }

        public void AddRange(IEnumerable collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            foreach (object item in collection) InnerList.Add(item);
        }

        protected override void OnValidate(object value) { }

        void EnsureCapacity(int capacity)
        {
            while (InnerList.Count < capacity) InnerList.Add(null);
        }
    }
}
