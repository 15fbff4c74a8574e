/*
 * On show, places the object at its rest position plus p0 and tweens it to rest plus p1,
 * cancelling the previous tween.
 */
using UnityEngine;

[DisallowMultipleComponent]
public sealed class GuiComponentSlideIn : TetraUi.GuiComponent
{
    public float duration = 0.25f;
    public Vector3 p0 = Vector3.zero;
    public Vector3 p1 = Vector3.one;

    public UnityEngine.AnimationCurve animationCurve;

    bool isInitialized;
    Vector3 localPosition;

    int leanTweenUniqueId;

    public void UpdatePosition()
    {
        Init();
    }

    public override void OnShow()
    {
        if (!isInitialized)
        {
            Init();
        }

        var pos = localPosition;
        transform.localPosition = pos + p0;
        LeanTween.cancel(leanTweenUniqueId);

        var tween = LeanTween.moveLocal(gameObject, pos + p1, duration);
        tween.setEase(animationCurve);
        leanTweenUniqueId = tween.uniqueId;
    }

    /// <summary>
    /// The rest position is captured on the first show; UpdatePosition recaptures whatever local
    /// position the object has at call time.
    /// </summary>
    void Init()
    {
        isInitialized = true;
        localPosition = transform.localPosition;
    }
}
