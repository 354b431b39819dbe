/*
 * Registers no tests: GetTests returns an empty ICallable array.
 */
using System; 

[System.Serializable]
public class AlertViewTests : TestCollectionObject {
    public override Boo.Lang.ICallable[] GetTests() {
        return new Boo.Lang.ICallable[] {  };
    }
}
