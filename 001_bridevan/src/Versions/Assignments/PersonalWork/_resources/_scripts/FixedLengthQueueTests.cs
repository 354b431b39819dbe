/*
 * Checks FixedLengthQueue's size cap and its Contains results, with GetTests wrapping each check
 * in a CallableDelegate.
 */
using System;
using Boo.Lang;

[Serializable]
public class FixedLengthQueueTests : TestCollectionObject {
    public override ICallable[] GetTests() {
        return new ICallable[] {
            new CallableDelegate(args => QueueNeverBecomesLargerThanMaxLength()),
            new CallableDelegate(args => ContainsReturnsTheCorrectAnswers())
        };
    }

    /// <summary>
    /// With a cap of 3, the count goes 1, 2, 3 and then stays at 3 however many more items are
    /// pushed.
    /// </summary>
    public virtual bool QueueNeverBecomesLargerThanMaxLength() {
        FixedLengthQueue fixedLengthQueue = new FixedLengthQueue(3);
        fixedLengthQueue.Push(0);
        int countAfterOne = fixedLengthQueue.queue.Count;
        fixedLengthQueue.Push(0);
        int countAfterTwo = fixedLengthQueue.queue.Count;
        fixedLengthQueue.Push(0);
        int countAfterThree = fixedLengthQueue.queue.Count;
        fixedLengthQueue.Push(0);
        int countAfterFour = fixedLengthQueue.queue.Count;
        fixedLengthQueue.Push(0);
        fixedLengthQueue.Push(0);
        fixedLengthQueue.Push(0);
        fixedLengthQueue.Push(0);
        fixedLengthQueue.Push(0);
        int countAfterNine = fixedLengthQueue.queue.Count;
        // Raising length to 4 lets the next push grow the queue to 4, and the push after that
        // evicts the oldest item again, so the count stays at 4.
        fixedLengthQueue.length = 4;
        fixedLengthQueue.Push(0);
        fixedLengthQueue.Push(0);
        int countAfterLengthIncrease = fixedLengthQueue.queue.Count;
        return AssertAndComplete((((countAfterOne == 1) && (countAfterTwo == 2)) && (countAfterThree == 3)) && (countAfterFour == 3) && (countAfterNine == 3) && (countAfterLengthIncrease == 4), System.Reflection.MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// After 0, 1 and 2 fill the queue, pushing 3 evicts 0. From then on 0 is no longer found and 3
    /// is.
    /// </summary>
    public virtual bool ContainsReturnsTheCorrectAnswers() {
        FixedLengthQueue fixedLengthQueue = new FixedLengthQueue(3);
        fixedLengthQueue.Push(0);
        fixedLengthQueue.Push(1);
        fixedLengthQueue.Push(2);
        bool containsZero = fixedLengthQueue.Contains(0);
        bool containsThree = fixedLengthQueue.Contains(3);
        fixedLengthQueue.Push(3);
        bool containsZeroAfterPush = fixedLengthQueue.Contains(0);
        bool containsThreeAfterPush = fixedLengthQueue.Contains(3);
        return AssertAndComplete((((containsZero == true) && (containsThree == false)) && (containsZeroAfterPush == false) && (containsThreeAfterPush == true)), System.Reflection.MethodBase.GetCurrentMethod());
    }
}
