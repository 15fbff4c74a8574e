/*
 * On show, scales the object from startScale to endScale, each multiplied by its distance from the
 * player, so farther objects grow larger; e.g. at distance 4 with endScale 1 it ends at scale 4.
 */
using UnityEngine;

public sealed class GuiComponentScaleInBasedOnDistance : TetraUi.GuiComponent
{
    public float duration = 0.25f;
    public float startScale = 0f;
    public float endScale = 1f;
    public AnimationCurve animationCurve;

    private float distanceScale;

    void Start()
    {
    }

    public override void OnShow()
    {
        var distance = Vector3.Distance(transform.position, TetraHelpers.GetPlayerTransform().position);
        transform.localScale = new Vector3(distance * startScale, distance * startScale, distance * startScale);
        
        var tween = LeanTween.scale(gameObject, new Vector3(distance * endScale, distance * endScale, distance * endScale), duration);
        tween.setEase(animationCurve);
    }
}
