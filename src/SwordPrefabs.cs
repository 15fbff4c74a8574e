/*
 * Exposes GameObject prefab fields for sword-fight enemies, throwables and effects.
 */
using UnityEngine;

public class SwordPrefabs : MonoBehaviour 
{
	public GameObject RunnerPrefab, ThrowerPrefab, BottlePrefab, BarrelPrefab, StackedBarrelPrefab,
	FXBrokenBottlePrefab, FXBarrelExplosion, FXBarrelStackedExplosion, HoldingBottleRig;
}
