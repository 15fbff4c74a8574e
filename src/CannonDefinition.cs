/*
 * Inspector-tuned parameters for one kind of cannon: prefabs, sound id, damage values, arc,
 * reload, cooldown and cannonball settings, plus a type name taken from the GameObject.
 */
using UnityEngine;

public class CannonDefinition : MonoBehaviour {

    public GameObject cannonPrefab;
    public GameObject cannonballPrefab;
    public GameObject optionalCannonMuzzle;
    public bool aimTowardsSails;
    public string soundId = string.Empty;

    public float staticDamage = 0.05f;
    public float dynamicDamage = 0.05f;
    public float fromEnemyDamage = 0.05f;

    public float arcMultiplier = 0.12f;
    public float reloadDuration = 8.0f;
    public float cooldownDuration = 1.0f;
    public float cannonballSpeed = 1.0f;
    public float cannonballScale = 1.0f;

    [HideInInspector]
    public float reloadMultiplier = 1.0f;

    public float chanceToCauseFire = 0.2f; 

    string type = string.Empty;

    public string GetCannonType() {
        // Caches the GameObject name on the first call; an empty name leaves the cache unset, so
        // it is read again on each call.
        if (type == string.Empty) {
            type = this.gameObject.name;
        }
        return type;
    }
}
