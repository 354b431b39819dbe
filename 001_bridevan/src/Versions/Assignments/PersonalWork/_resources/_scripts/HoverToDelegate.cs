/*
 * Forwards cursor enter and leave events on its game object to two optional callables and passes
 * itself as the only argument, which matches the CallableDelegate overload taking a
 * HoverToDelegate. Unity's OnMouseEnter and OnMouseExit messages and the EventSystem pointer
 * handlers all call the same callables, so either input path triggers them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HoverToDelegate : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public ICallable cursorEntered;

    public ICallable cursorLeft;

    public virtual void Start() {
    }

    public virtual void Update() {
    }

    public virtual void OnMouseEnter() {
        // A callable that was never set is skipped.
        if (!(RuntimeServices.EqualityOperator(cursorEntered, null))) {
            cursorEntered.Call(new object[] { this });
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData) {
        if (!(RuntimeServices.EqualityOperator(cursorEntered, null))) {
            cursorEntered.Call(new object[] { this });
        }
    }

    public virtual void OnMouseExit() {
        if (!(RuntimeServices.EqualityOperator(cursorLeft, null))) {
            cursorLeft.Call(new object[] { this });
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData) {
        if (!(RuntimeServices.EqualityOperator(cursorLeft, null))) {
            cursorLeft.Call(new object[] { this });
        }
    }
}
