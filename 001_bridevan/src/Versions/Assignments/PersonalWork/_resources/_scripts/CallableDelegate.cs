using System;
using Boo.Lang;

public class CallableDelegate : ICallable {
    private readonly Func<object[], object> body;

    public CallableDelegate(Func<object[], object> body) {
        this.body = body;
    }

    public CallableDelegate(Action body) : this(args => { body(); return null; }) {
    }

    public CallableDelegate(Action<int> body) : this(args => { body((int)args[0]); return null; }) {
    }

    public CallableDelegate(Func<object> body) : this(args => body()) {
    }

    public CallableDelegate(Action<bool> body) : this(args => { body((bool)args[0]); return null; }) {
    }

    public CallableDelegate(Action<string> body) : this(args => { body((string)args[0]); return null; }) {
    }

    public CallableDelegate(Action<UnityEngine.Vector3> body) : this(args => { body((UnityEngine.Vector3)args[0]); return null; }) {
    }

    public CallableDelegate(Func<float, float, float> body) : this(args => body(Convert.ToSingle(args[0]), Convert.ToSingle(args[1]))) {
    }

    public CallableDelegate(Func<int, int, int> body) : this(args => body(Convert.ToInt32(args[0]), Convert.ToInt32(args[1]))) {
    }

    public CallableDelegate(Action<UnityEngine.KeyCode> body) : this(args => { body((UnityEngine.KeyCode)args[0]); return null; }) {
    }

    public CallableDelegate(Func<object, object, object> body) : this(args => body(args[0], args[1])) {
    }

    public CallableDelegate(Action<object> body) : this(args => { body(args.Length > 0 ? args[0] : null); return null; }) {
    }

    public object Call(object[] args) {
        return body(args);
    }
}
