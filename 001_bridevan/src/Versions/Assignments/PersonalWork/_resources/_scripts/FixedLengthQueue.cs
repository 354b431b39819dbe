/*
 * Keeps the most recently pushed items up to a fixed count and drops the oldest when full;
 * Conductor uses it to remember recently played foreground clips.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class FixedLengthQueue {
    public UnityScript.Lang.Array queue;

    public int length;

    public FixedLengthQueue(int length) {
        this.length = length;
        queue = new UnityScript.Lang.Array();
    }

    public virtual void Push(object o) {
        // When the queue is full, the oldest item at the front is removed before the new one is
        // appended.
        if (queue.length == length) {
            queue.RemoveAt(0);
        }
        queue.Push(o);
    }

    public virtual bool Contains(object o) {
        {
            System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(queue);
            while (enumerator.MoveNext()) {
                object item = enumerator.Current;
                // Uses the Boo runtime's equality, so two separate boxes of the same number
                // compare equal.
                if (RuntimeServices.EqualityOperator(o, item) == true) {
                    return true;
                }
            }
        }
        return false;
    }
}
