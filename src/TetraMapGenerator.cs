/*
 * Empty component; ExecuteInEditMode lets it run in the editor too.
 */
using EvbeDex;
using UnityEngine;

[ExecuteInEditMode]
public sealed class TetraMapGenerator : MonoBehaviour
{
}
