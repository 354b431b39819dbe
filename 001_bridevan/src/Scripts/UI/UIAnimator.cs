/*
 * Animates a UI element's RectTransform toward goal values: anchored position, size, local scale
 * and, through an Image or Text cross-fade, opacity. Callers, usually through the static helpers,
 * add the component, mark goals with the SetGoal methods and then call StartAnimation for timing
 * and callback. Each frame Update feeds Time.time to UpdateAnimation. That method waits out the
 * delay and steps every marked property. Once the duration has passed, it either swaps pulsation
 * states and restarts, or runs the callback and removes itself.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[System.Serializable]
public class UIAnimator : MonoBehaviour
{
    /// <summary>
    /// Scale lerps start at originalScale of 1 by 1; Grow in scale mode swaps in the 0.85 default
    /// instead. Pulsation begins in state A.
    /// </summary>
    public UIAnimator()
    {
        defaultOriginalScale = new Vector2(0.85f, 0.85f);
        originalScale = (new Vector2(1, 1));
        currentlyDoingStateA = true;
    }

    /// <summary>
    /// The delay is added to the current Time.time, so UpdateAnimation ignores earlier calls. Only
    /// timing and callback change here: goal flags stay on, and an opacity fade already begun is
    /// not replayed.
    /// </summary>
    public virtual void StartAnimation(float duration, float delay, ICallable callBack)
    {
        startTime = Time.time + delay;
        this.duration = duration;
        this.callBack = callBack;
    }

    public virtual void SetGoalPosition(Vector3 position)
    {
        animatePosition = true;
        goalPosition = position;
    }

    public virtual void SetGoalSize(Vector2 size)
    {
        animateSize = true;
        goalSize = size;
    }

    public virtual void SetGoalScale(Vector2 scale)
    {
        animateScale = true;
        goalScale = scale;
    }

    public virtual void SetGoalOpacity(float opacity)
    {
        animateOpacity = true;
        goalOpacity = opacity;
    }

    public virtual void Update()
    {
        UpdateAnimation(Time.time);
    }

    /// <summary>
    /// Progress t is (currentTime - startTime) / duration, and Lerp clamps it to 0..1.
    /// </summary>
    public virtual void UpdateAnimation(float currentTime)
    {
        var rectTransform = GetComponent<RectTransform>();

        if (!((currentTime < startTime)))
        {
            // Position and size lerp from their current value on every call, so motion eases out:
            // from 0 toward 100 over 10 seconds, t = 0.1 gives 10, then t = 0.2 gives 10 + 90 ×
            // 0.2 = 28. Only x and y of goalPosition reach anchoredPosition.
            if ((animatePosition && rectTransform.anchoredPosition != (Vector2) goalPosition))
                rectTransform.anchoredPosition = Vector3.Lerp(rectTransform.anchoredPosition, goalPosition,
                    (currentTime - startTime)/duration);


            if ((animateSize && rectTransform.sizeDelta != goalSize))
                rectTransform.sizeDelta = Vector3.Lerp(rectTransform.sizeDelta, goalSize, (currentTime - startTime)/duration);


            // Scale lerps from the fixed originalScale instead, so it is linear: 1 to 3 over 3
            // seconds is about 1.67 after one second.
            if ((animateScale && rectTransform.localScale != (Vector3) goalScale))
                rectTransform.localScale = Vector3.Lerp(originalScale, goalScale, (currentTime - startTime)/duration);

            // The cross-fade runs on its own timer, so it is started once. An Image wins over a
            // Text; with neither, the flag is still set and nothing fades.
            if ((animateOpacity && !(opacityAnimationStarted)))
            {
                var image = GetComponent<Image>();
                if ((image != null))
                {
                    image.CrossFadeAlpha(goalOpacity, duration, false);
                }
                else
                {
                    var text = GetComponent<Text>();
                    if ((text != null))
                    {
                        text.CrossFadeAlpha(goalOpacity, duration, false);
                    }
                }

                opacityAnimationStarted = true;
            }


            // Ends only on the first call strictly after startTime + duration; the call at exactly
            // the end still applies t = 1 above.
            if (!(currentTime <= startTime + duration))
            {
                // The goal just reached becomes the new start and the other state the new goal,
                // restarting at once without a callback, so a pulsation never ends by itself.
                if (alternatingTwoStates)
                {
                    if (currentlyDoingStateA)
                    {
                        currentlyDoingStateA = false;
                        originalScale = goalScaleA;
                        SetGoalScale(goalScaleB);
                    }
                    else
                    {
                        currentlyDoingStateA = true;
                        originalScale = goalScaleB;
                        SetGoalScale(goalScaleA);
                    }

                    StartAnimation(duration, 0, null);
                }
                else
                {
                    done = true;

                    if ((callBack != null))
                    {
                        callBack.Call(new object[0]);
                    }

                    // Removes only this component, after the callback has run.
                    Destroy(this);
                }
            }
        }
    }

    /// <summary>
    /// Reads the current anchored position as the goal before jumping the item to from, so it
    /// slides back into place.
    /// </summary>
    public static UIAnimator FlyInFrom(RectTransform item, Vector3 from, float duration, float delay, ICallable callBack)
    {
        var uiAnimator = (UIAnimator) (item).gameObject.AddComponent(typeof (UIAnimator));
        uiAnimator.SetGoalPosition(item.anchoredPosition);
        uiAnimator.StartAnimation(duration, delay, callBack);
        item.anchoredPosition = from;

        return uiAnimator;
    }

    /// <summary>
    /// Grows to the item's current scale or size. Scale mode starts from an absolute 0.85 by 0.85
    /// and leaves children alone. Size mode starts from zero and grows each child the same way,
    /// without a callback.
    /// </summary>
    public static UIAnimator Grow(RectTransform item, bool scale, float duration, float delay, ICallable callBack)
    {
        var uiAnimator = (UIAnimator) (item).gameObject.AddComponent(typeof (UIAnimator));
        if (scale) uiAnimator.SetGoalScale(item.localScale);
        else uiAnimator.SetGoalSize(item.sizeDelta);

        uiAnimator.StartAnimation(duration, delay, callBack);

        if (scale)
        {
            uiAnimator.originalScale = uiAnimator.defaultOriginalScale;
            item.localScale = uiAnimator.defaultOriginalScale;
        }
        else
        {
            item.sizeDelta = Vector2.zero;
            foreach (Transform child in (item).gameObject.transform)
            {
                Grow(child.gameObject.GetComponent<RectTransform>(), scale, duration, delay, null);
            }
        }

        return uiAnimator;
    }

    /// <summary>
    /// Elements with a CanvasRenderer are set to alpha 0 and fade to 1. A child that already has a
    /// UIAnimator is skipped along with its whole subtree. Only the root gets the callback, and it
    /// is dropped if the root has no CanvasRenderer.
    /// </summary>
    public static void Fade(RectTransform item, float duration, float delay, ICallable callBack)
    {
        var canvasRenderer = (item).gameObject.GetComponent<CanvasRenderer>();
        UIAnimator uiAnimator = null;

        if ((canvasRenderer != null))
        {
            uiAnimator =
                (UIAnimator)
                    ((canvasRenderer).gameObject.AddComponent(typeof (UIAnimator)));
            uiAnimator.SetGoalOpacity(1f);
            uiAnimator.StartAnimation(duration, delay, callBack);

            canvasRenderer.SetAlpha(0);
        }

        foreach (Transform child in (item).gameObject.transform)
        {
            if (((child).gameObject.GetComponent<UIAnimator>() == null))
            {
                Fade(child.gameObject.GetComponent<RectTransform>(), duration, delay, null);
            }
        }
    }

    public static void FadeOut(RectTransform item, float duration, float delay, ICallable callBack)
    {
        var canvasRenderer = (item).gameObject.GetComponent<CanvasRenderer>();
        UIAnimator uiAnimator = null;

        if ((canvasRenderer != null))
        {
            uiAnimator =
                (UIAnimator)
                    ((canvasRenderer).gameObject.AddComponent(typeof (UIAnimator)));
            uiAnimator.SetGoalOpacity(0f);
            uiAnimator.StartAnimation(duration, delay, callBack);
        }

        foreach (Transform child in (item).gameObject.transform)
        {
            if (((child).gameObject.GetComponent<UIAnimator>() == null))
            {
                FadeOut(child.gameObject.GetComponent<RectTransform>(), duration, delay, null);
            }
        }
    }

    /// <summary>
    /// Alternates between maximumScale (state A) and the item's current scale (state B); the first
    /// leg starts from originalScale of 1 by 1. Children pulsate with their own animators.
    /// </summary>
    public static UIAnimator Pulsate(RectTransform item, Vector2 maximumScale, float duration, float delay)
    {
        var uiAnimator =
            (UIAnimator)
                (item).gameObject.AddComponent(typeof (UIAnimator));
        uiAnimator.goalScaleA = maximumScale;
        uiAnimator.goalScaleB = item.localScale;
        uiAnimator.alternatingTwoStates = true;
        uiAnimator.SetGoalScale(maximumScale);
        uiAnimator.StartAnimation(duration, delay, null);

        foreach (Transform child in (item).gameObject.transform)
        {
            Pulsate(child.gameObject.GetComponent<RectTransform>(), maximumScale, duration, delay);
        }

        return uiAnimator;
    }

    /// <summary>
    /// Snaps a running position animation to its goal, then replaces the animator. Unity defers
    /// Destroy to the end of the frame, so until then the object briefly holds both.
    /// </summary>
    public static UIAnimator MakeSureThereIsASingleAnimator(GameObject gameObject)
    {
        var uiAnimator = gameObject.GetComponent<UIAnimator>();

        if ((uiAnimator != null))
        {
            if (uiAnimator.animatePosition)
                gameObject.GetComponent<RectTransform>().anchoredPosition = uiAnimator.goalPosition;
            Destroy(uiAnimator);
        }

        return (UIAnimator) gameObject.AddComponent(typeof (UIAnimator));
    }

    public virtual void Main()
    {
    }

    public Vector2 defaultOriginalScale;
    public Vector3 goalPosition;
    public Vector2 goalSize;
    public Vector2 goalScale;
    public float goalOpacity;
    /// <summary>
    /// Start point of scale lerps, rewritten at each pulsation swap.
    /// </summary>
    public Vector2 originalScale;
    public bool animatePosition;
    public bool animateSize;
    public bool animateScale;
    public bool animateOpacity;
    public float startTime;
    public float duration;
    public bool done;
    public ICallable callBack;
    public bool opacityAnimationStarted;
    public bool alternatingTwoStates;
    public Vector2 goalScaleA;
    public Vector2 goalScaleB;
    public bool currentlyDoingStateA;
}
