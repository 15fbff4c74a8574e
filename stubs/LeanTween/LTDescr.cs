// Stand-in for the tweening library's tween description: one tween, set up by chained calls.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        Value,
        Call,
        Scale,
        ScaleY,
        AlphaCanvas,
        Rotate,
        RotateLocal,
        RotateZ,
        Move,
        MoveLocal
    }

    public int id { get; private set; }
    /// <summary>
    /// uniqueId is simply the id here, while the tweening library packs a reuse counter into the
    /// upper bits above the slot id.
    /// </summary>
    public int uniqueId { get { return id; } }

    internal readonly Kind kind;
    // Null only for a delayed call that belongs to no object.
    internal readonly GameObject target;
    internal CanvasGroup canvasGroup;
    internal Transform toTransform;
    internal Vector3 from;
    internal Vector3 to;
    internal bool finished;
    internal bool useEstimatedTime;

    private readonly float time;
    private float delay;
    private float passed;
    private bool started;
    private LeanTweenType ease = LeanTweenType.linear;
    private AnimationCurve curve;
    internal Action onComplete;
    private Action<float> onUpdate;

    internal LTDescr(int id, Kind kind, GameObject target, Vector3 to, float time)
    {
        this.id = id;
        this.kind = kind;
        this.target = target;
        this.to = to;
        this.time = time;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(AnimationCurve curve)
    {
        this.curve = curve;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        curve = null;
        return this;
    }

    public LTDescr setEaseOutSine()
    {
        return setEase(LeanTweenType.easeOutSine);
    }

    public LTDescr setEaseOutElastic()
    {
        return setEase(LeanTweenType.easeOutElastic);
    }

    public LTDescr setEaseInOutSine()
    {
        return setEase(LeanTweenType.easeInOutSine);
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        this.useEstimatedTime = useEstimatedTime;
        return this;
    }

    /// <summary>
    /// Advances the tween by one frame and applies its value; true once it has reached its time.
    /// </summary>
    internal bool Step(float deltaTime)
    {
        if (!started)
        {
            delay -= deltaTime;
            if (delay > 0f)
            {
                return false;
            }
            started = true;
            // The start value is read only now, so a delayed tween starts from where an earlier
            // tween left the object.
            Begin();
        }
        passed += deltaTime;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        if (kind != Kind.Call)
        {
            Apply(Ease(ratio));
        }
        return ratio >= 1f;
    }

    private void Begin()
    {
        switch (kind)
        {
            case Kind.Scale:
                from = target.transform.localScale;
                break;
            case Kind.ScaleY:
                from.x = target.transform.localScale.y;
                break;
            case Kind.AlphaCanvas:
                from.x = canvasGroup.alpha;
                break;
            case Kind.Rotate:
                from = target.transform.eulerAngles;
                to = ClosestAngles(from, to);
                break;
            case Kind.RotateLocal:
                from = target.transform.localEulerAngles;
                to = ClosestAngles(from, to);
                break;
            case Kind.RotateZ:
                from.x = target.transform.localEulerAngles.z;
                to.x = ClosestAngle(from.x, to.x);
                break;
            case Kind.Move:
                from = target.transform.position;
                break;
            case Kind.MoveLocal:
                from = target.transform.localPosition;
                break;
        }
    }

    private void Apply(float eased)
    {
        if (toTransform != null)
        {
            to = toTransform.position;
        }
        Vector3 value = from + (to - from) * eased;
        Transform transform = target == null ? null : target.transform;
        switch (kind)
        {
            case Kind.Scale:
                transform.localScale = value;
                break;
            case Kind.ScaleY:
                Vector3 scale = transform.localScale;
                scale.y = value.x;
                transform.localScale = scale;
                break;
            case Kind.AlphaCanvas:
                canvasGroup.alpha = value.x;
                break;
            case Kind.Rotate:
                transform.eulerAngles = value;
                break;
            case Kind.RotateLocal:
                transform.localEulerAngles = value;
                break;
            case Kind.RotateZ:
                Vector3 angles = transform.localEulerAngles;
                angles.z = value.x;
                transform.localEulerAngles = angles;
                break;
            case Kind.Move:
                transform.position = value;
                break;
            case Kind.MoveLocal:
                transform.localPosition = value;
                break;
        }
        if (onUpdate != null)
        {
            onUpdate(kind == Kind.Value ? value.x : eased);
        }
    }

    private float Ease(float t)
    {
        if (curve != null)
        {
            return curve.Evaluate(t);
        }
        switch (ease)
        {
            case LeanTweenType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeOutQuint:
                return 1f - Mathf.Pow(1f - t, 5f);
            case LeanTweenType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine:
                return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            default:
                return t;
        }
    }

    // Rotations take the short way round, as the library does.
    private static Vector3 ClosestAngles(Vector3 from, Vector3 to)
    {
        return new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
    }

    private static float ClosestAngle(float from, float to)
    {
        float delta = ((to - from) % 360f + 540f) % 360f - 180f;
        return from + delta;
    }
}
