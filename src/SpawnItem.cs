/*
 * Spawn settings for one item: its spawn points, rate and 0–100 drop chance.
 */
using UnityEngine;

[System.Serializable]
public class SpawnItem
{
    public string itemName;
    public int itemID;
    public Transform[] spawnPoints;
    public int spawnRate;
    [Range(0, 100)]
    public int dropChance = 50;
}
