// Stand-in for the UnityScript runtime's UnityScript.Lang.UnityRuntimeServices (not available here): the enumeration helpers of UnityScript's for-in loops.
using System;
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    public class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

        // Null enumerates as empty; a UnityScript Array or an array of value types gets an enumerator that Update can write back through.
        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null) return EmptyEnumerator;
            if (obj is Array || IsValueTypeArray(obj)) return new ListUpdateableEnumerator((IList)obj);
            var enumerable = obj as IEnumerable;
            if (enumerable != null) return enumerable.GetEnumerator();
            var enumerator = obj as IEnumerator;
            if (enumerator != null) return enumerator;
            return RuntimeServices.GetEnumerable(obj).GetEnumerator();
        }

        // Writes the loop variable back into the list at the current position; other enumerators are left alone.
        public static void Update(IEnumerator e, object newValue)
        {
            if (e == null) throw new ArgumentNullException("e");
            var updateable = e as ListUpdateableEnumerator;
            if (updateable != null) updateable.Update(newValue);
        }

        static bool IsValueTypeArray(object obj)
        {
            var array = obj as System.Array;
            return array != null && array.GetType().GetElementType().IsValueType;
        }

        sealed class ListUpdateableEnumerator : IEnumerator
        {
            readonly IList list;
            int current = -1;

            public ListUpdateableEnumerator(IList list) { this.list = list; }

            public bool MoveNext() { return ++current < list.Count; }

            public void Reset() { current = -1; }

            public object Current { get { return list[current]; } }

            public void Update(object newValue) { list[current] = newValue; }
        }
    }
}
