// Stand-in for the tweening library: tweens advance with the engine's frames and call their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    /// <summary>
    /// This list grows without limit and ids only count up, whereas the tweening library keeps a
    /// fixed pool of tween slots, 400 by default, and reuses them.
    /// </summary>
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTween runner;
    private static int lastId;

    private float lastUnscaledTime;

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var tween = Add(LTDescr.Kind.Value, gameObject, new Vector3(to, 0f, 0f), time);
        tween.from = new Vector3(from, 0f, 0f);
        return tween;
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(LTDescr.Kind.Call, gameObject, Vector3.zero, delayTime).setOnComplete(callback);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return delayedCall(null, delayTime, callback);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.Scale, gameObject, to, time);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        return Add(LTDescr.Kind.ScaleY, gameObject, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        var tween = Add(LTDescr.Kind.AlphaCanvas, canvasGroup.gameObject, new Vector3(to, 0f, 0f), time);
        tween.canvasGroup = canvasGroup;
        return tween;
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.Rotate, gameObject, to, time);
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.RotateLocal, gameObject, to, time);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return Add(LTDescr.Kind.RotateZ, gameObject, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.Move, gameObject, to, time);
    }

    /// <summary>
    /// Follows the target transform while it moves.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        var tween = Add(LTDescr.Kind.Move, gameObject, to.position, time);
        tween.toTransform = to;
        return tween;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.MoveLocal, gameObject, to, time);
    }

    public static void cancel(GameObject gameObject)
    {
        cancel(gameObject, false);
    }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        // Matched by reference: two destroyed objects both equal null.
        Cancel(tween => tween.target is not null && ReferenceEquals(tween.target, gameObject), callOnComplete);
    }

    public static void cancel(int uniqueId)
    {
        Cancel(tween => tween.id == uniqueId, false);
    }

    public static void cancelAll()
    {
        Cancel(tween => true, false);
    }

    private static void Cancel(Predicate<LTDescr> match, bool callOnComplete)
    {
        foreach (var tween in tweens.FindAll(match))
        {
            Remove(tween);
            if (callOnComplete && tween.onComplete != null)
            {
                tween.onComplete();
            }
        }
    }

    private static LTDescr Add(LTDescr.Kind kind, GameObject target, Vector3 to, float time)
    {
        if (runner == null)
        {
            // A destroyed runner means the world was torn down; its tweens go with it.
            if (runner is not null)
            {
                tweens.Clear();
            }
            var holder = new GameObject("~LeanTween");
            DontDestroyOnLoad(holder);
            runner = holder.AddComponent<LeanTween>();
        }
        var tween = new LTDescr(++lastId, kind, target, to, time);
        tweens.Add(tween);
        return tween;
    }

    private static void Remove(LTDescr tween)
    {
        tween.finished = true;
        tweens.Remove(tween);
    }

    private void Awake()
    {
        lastUnscaledTime = Time.unscaledTime;
    }

    private void Update()
    {
        float unscaledDeltaTime = Time.unscaledTime - lastUnscaledTime;
        lastUnscaledTime = Time.unscaledTime;

        // A copy, because callbacks start and cancel tweens while the list is walked.
        foreach (var tween in tweens.ToArray())
        {
            if (tween.finished)
            {
                continue;
            }
            if (tween.target is not null && tween.target == null)
            {
                Remove(tween);
                continue;
            }
            if (tween.Step(tween.useEstimatedTime ? unscaledDeltaTime : Time.deltaTime))
            {
                Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }
}
