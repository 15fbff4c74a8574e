/*
 * Declares an empty behaviour with no fields or logic of its own.
 */
using EvbeDex;
using UnityEngine;

public class HoardRollingBarrel : MonoBehaviour
{

}
