/*
 * All shop offers, kept together in one asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPItemAssetList : ScriptableObject
{
	public List<IAPItemAsset> iap = new List<IAPItemAsset>();
}
