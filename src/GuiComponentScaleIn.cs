/*
 * On each show, snaps the object to startScale and tweens it uniformly to endScale with the curve,
 * cancelling the previous show's tween through its stored unique id.
 */
using UnityEngine;

[DisallowMultipleComponent]
public sealed class GuiComponentScaleIn : TetraUi.GuiComponent
{
    public float duration = 0.25f;
    public float startScale = 0f;
    public float endScale = 1f;
    public UnityEngine.AnimationCurve animationCurve;

    int leanTweenUniqueId;

    public override void OnShow()
    {
        transform.localScale = new Vector3(startScale, startScale, startScale);
        LeanTween.cancel(leanTweenUniqueId);

        var tween = LeanTween.scale(gameObject, new Vector3(endScale, endScale, endScale), duration);
        tween.setEase(animationCurve);
        leanTweenUniqueId = tween.uniqueId;
    }
}
