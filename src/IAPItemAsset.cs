/*
 * One shop offer: an item, how many, and its gem, coin and survival costs.
 */
using UnityEngine;

public class IAPItemAsset : ScriptableObject
{
	public ItemAsset item;
	public int gemCost;
	public int coinCost;
	public int survivalCost;
	public int quantity = 1;
}
