/*
 * Holds the loot table that an item's drops field points to.
 */
using UnityEngine;

public class DropsAsset : ScriptableObject
{
	public rds.RDSTable lootTable;
}
