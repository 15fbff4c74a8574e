/*
 * Labels a collider as body, sword or disabled through its public type.
 */
using UnityEngine;

public class SwordEnemyCollider : MonoBehaviour
{
    public enum Type
    {
        Body,
        Sword,
        Disabled
    }

    public Type type;
}
