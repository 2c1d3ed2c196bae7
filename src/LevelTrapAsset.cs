/*
 * Pairs a trap id with the prefab that trap uses.
 */
using UnityEngine;

public class LevelTrapAsset : ScriptableObject
{
	public int id;
	public GameObject prefab;
}
