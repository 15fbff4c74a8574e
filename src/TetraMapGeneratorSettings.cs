/*
 * Inspector-assigned map-building resources: water and island prefab sets with their folders, nav
 * point and connection prefabs, and four POI marker prefabs.
 */
using System.Collections.Generic;
using EvbeDex;
using UnityEngine;

public class TetraMapGeneratorSettings : SingleInstanceBehavior<TetraMapGeneratorSettings>
{
    public const int MAX_ISLANDS = 500;

    public string waterPrefabsFolder;
    public List<GameObject> waterPrefabs;
    
    public string islandPrefabsFolder;
    public List<TetraMapIsland> islandPrefabsSortedByRadiusDescending;
    
    public GameObject navPointPrefab;
    public GameObject navConnectionPrefab;

    public GameObject poiPrefabExit;
    public GameObject poiPrefabPort;
    public GameObject poiPrefabSandbank;
    public GameObject poiPrefabQuestionMark;
}
