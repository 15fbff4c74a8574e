/*
 * Radius is the larger of local X and Z scale: X 2, Z 3 gives 3.
 */
using System.Linq;
using EvbeDex;
using TButt;
using UnityEngine;

public class TetraMapCollisionShape : MonoBehaviour
{
    public float CalcRadius()
    {
        return Mathf.Max(transform.localScale.x, transform.localScale.z);
    }
}
