/*
 * Floats a damage number upward, slowing under gravity, and fades it out before destroying it.
 */
using UnityEngine;

public sealed class ShipDamageNumber: MonoBehaviour {
    public CanvasGroup canvasGroup;
    Vector3 velocity = 80f * Vector3.up;
    Vector3 gravity = -40f * Vector3.up;

    void Update() {
        transform.localPosition += Time.deltaTime * velocity;
        velocity += Time.deltaTime * gravity;
        // Alpha stays 1 until upward speed drops below 25, after about 1.375 s, and reaches 0 at
        // about 2 s, when speed hits zero.
        var alpha = Mathf.Clamp01 (0.04f * velocity.y);
        if (alpha <= 0f) {
            Destroy(gameObject);
        }
        canvasGroup.alpha = alpha;
    }
}
