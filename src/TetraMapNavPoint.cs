/*
 * Data component holding a point's hash and two type values.
 */
using UnityEngine;

[RequireComponent(typeof(TetraMapNavPointGfx))]
public class TetraMapNavPoint : MonoBehaviour
{
	public uint hash;
	public TetraMapNavPointType navPointType;
	public TetraMapLocationType locationType;
}
