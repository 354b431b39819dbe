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
        public delegate int Comparison(object lhs, object rhs);

        public Array() { }

        // As in JavaScript, `new Array(n)` holds n empty (null) slots.
        public Array(int capacity)
        {
            if (capacity < 0) throw new ArgumentOutOfRangeException("capacity");
            EnsureCapacity(capacity);
        }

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
            return a == null ? null : new Array((IEnumerable)a);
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

        public void Add(object value) { InnerList.Add(value); }

        public void Add(object value, params object[] items) { AddImpl(value, items); }

        public int Push(object value)
        {
            InnerList.Add(value);
            return InnerList.Count;
        }

        public int Push(object value, params object[] items) { return AddImpl(value, items); }

        public int Unshift(object value, params object[] items)
        {
            InnerList.InsertRange(0, items);
            InnerList.Insert(0, value);
            return InnerList.Count;
        }

        public void Splice(int index, int howmany, params object[] items)
        {
            if (howmany != 0) InnerList.RemoveRange(index, howmany);
            InnerList.InsertRange(index, items);
        }

        // A new Array: these elements followed by those of each collection given.
        public Array Concat(ICollection value, params object[] items)
        {
            var result = new Array((IEnumerable)InnerList);
            result.InnerList.AddRange(value);
            foreach (ICollection item in items) result.InnerList.AddRange(item);
            return result;
        }

        public object Pop()
        {
            int last = InnerList.Count - 1;
            object popped = InnerList[last];
            InnerList.RemoveAt(last);
            return popped;
        }

        public object Shift()
        {
            object popped = InnerList[0];
            InnerList.RemoveAt(0);
            return popped;
        }

        public Array Slice(int start, int end) { return new Array((IEnumerable)InnerList.GetRange(start, end - start)); }

        public Array Slice(int start) { return Slice(start, InnerList.Count); }

        public Array Reverse()
        {
            InnerList.Reverse();
            return this;
        }

        public Array Sort()
        {
            InnerList.Sort();
            return this;
        }

        public void Sort(Comparison comparison) { InnerList.Sort(new ComparisonComparer(comparison)); }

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

        public void Remove(object obj) { InnerList.Remove(obj); }

        public void AddRange(IEnumerable collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            foreach (object item in collection) InnerList.Add(item);
        }

        protected override void OnValidate(object value) { }

        int AddImpl(object value, object[] items)
        {
            InnerList.Add(value);
            foreach (object item in items) InnerList.Add(item);
            return InnerList.Count;
        }

        void EnsureCapacity(int capacity)
        {
            while (InnerList.Count < capacity) InnerList.Add(null);
        }

        sealed class ComparisonComparer : IComparer
        {
            readonly Comparison comparison;
            public ComparisonComparer(Comparison comparison) { this.comparison = comparison; }
            public int Compare(object x, object y) { return comparison(x, y); }
        }
    }
}
