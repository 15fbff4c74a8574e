/*
 * Maps names to GameObject prefabs in four Resources folders. Each Validate method fills a static
 * name cache for its folder on its first call, by loading every prefab there, and then looks for
 * an exact match; nothing in this class clears these caches. The Load methods build the path as
 * folder, slash and name, and return Unity's Resources.Load result, which is null when no such
 * asset exists.
 */
using UnityEngine;

/// <summary>
/// Validates and loads the shipview specific resources.
/// </summary>
public class ShipViewResourceManager
{
	public static readonly string pathCrew = "CrewModels";
	public static readonly string pathEnemyShips = "EnemyShips";
	public static readonly string pathPlayerShipInsides = "ShipDefinitions";
	public static readonly string pathCannonDefinitions = "CannonDefinitions";

	private static bool validated;

	private static string[] playerShips;
	private static string[] enemyShips;
	private static string[] crewModels;
	private static string[] cannonDefinitions;   
    
	public static bool ValidateShipDefinition(string assetName)
	{
		// A folder with no prefabs gives an empty array, not null, so it is not loaded again and
		// every check against it returns false.
		if (playerShips == null)
		{
			PopulateArrayWithNamesFromResourceFolder(out playerShips, pathPlayerShipInsides);
		}

		return ArrayContains(playerShips, assetName);
	}
	
	public static bool ValidateEnemyShip(string assetName)
	{
		if (enemyShips == null)
		{
			PopulateArrayWithNamesFromResourceFolder(out enemyShips, pathEnemyShips);
		}
		return ArrayContains(enemyShips, assetName);
	}

	public static bool ValidateCrewModel(string assetName)
	{
		if (crewModels == null)
		{
			PopulateArrayWithNamesFromResourceFolder(out crewModels, pathCrew);
		}
		return ArrayContains(crewModels, assetName);
	}
	
	public static bool ValidateCannonDefinitions(string assetName)
	{
		if (cannonDefinitions == null)
		{
			PopulateArrayWithNamesFromResourceFolder(out cannonDefinitions, pathCannonDefinitions);
		}
		return ArrayContains(cannonDefinitions, assetName);
	}
	
	public static GameObject LoadPlayerShipInside(string assetName)
	{
		// For example, the name "Sloop" is loaded from the path ShipDefinitions/Sloop.
		return TryLoadResource(pathPlayerShipInsides + "/" + assetName);
	}	

	public static GameObject LoadEnemyShip(string assetName)
	{
		return TryLoadResource(pathEnemyShips + "/" + assetName);
	}

	public static GameObject LoadCrewModel(string assetName)
	{
		return TryLoadResource(pathCrew + "/" + assetName);
	}	

	public static GameObject LoadCannonDefinition(string assetName)
	{
		return TryLoadResource(pathCannonDefinitions + "/" + assetName);
	}
	

	private static GameObject TryLoadResource(string fullPath)
	{
		GameObject resource = Resources.Load<GameObject>(fullPath);
		return resource;
	}

	private static void PopulateArrayWithNamesFromResourceFolder(out string[] array, string resourcePath)
	{
		GameObject[] prefabs = Resources.LoadAll<GameObject>(resourcePath);

		array = new string[prefabs.Length];

		for (int i = 0; i < prefabs.Length; i++)
		{
			array[i] = prefabs[i].name;
		}
	}

	private static bool ArrayContains(string[] array, string lookFor)
	{
		for (int i=0; i < array.Length; i++)
		{
			// String equality here is ordinal and case-sensitive, so "Cannon" and "cannon" differ,
			// and a null lookFor matches no prefab name.
			if (array[i] == lookFor) return true;
		}
		return false;
	}
	
	public static void ValidateGeneratedData()
	{
		if (validated) return;
		
		validated = true;
	}
}
