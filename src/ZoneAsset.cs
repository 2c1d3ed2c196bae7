using UnityEngine;

/// <summary>
/// A zone's title, art, rules and opening cost. zoneId is the zone's index in the map.
/// </summary>
public class ZoneAsset : ScriptableObject
{
	public int zoneId;
	public string zoneTitle;
	public string desc = string.Empty;
	public Sprite zoneImage;
	public Sprite portalSprite;
	public bool survival;
	public bool arena;
	public bool closeOnUse;
	public Npc npcOwner;
	public int cost;
	public ItemAsset costAsset;
	// Most items a player may carry in: 0 for no limit, 8 or 1.
	public int itemLimit;

	public bool EighItemsMax
	{
		get { return itemLimit == 8; }
	}

	public bool OneItemMax
	{
		get { return itemLimit == 1; }
	}
}
