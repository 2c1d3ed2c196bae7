using UnityEngine;

/// <summary>
/// A recipe: the item it makes and the materials it takes.
/// </summary>
public class ReceipesAsset : ScriptableObject
{
	public ItemAsset result;
	public Receipe[] receipes = new Receipe[0];
}
