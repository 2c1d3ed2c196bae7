using UnityEngine;

/// <summary>
/// One kind of item: its art, stack rules, prices, sounds, equipment bonuses, and for resource
/// nodes and chests their loot and tool rules. The id is also the item's pool id.
/// </summary>
public class ItemAsset : ScriptableObject
{
	public int id;
	public string title;
	public string description;
	public Sprite sprite;
	public GameObject prefab;
	public ItemType type;
	public int character;
	public float rarity;

	public bool stackable;
	public int stackSize = 1;
	public bool discardable = true;
	public bool sellable = true;
	public int sellPrice;
	public int buyPrice;
	public int gemPrice;
	public ItemAsset tradeAsset;
	// How many of this item one drop or prize gives.
	public int quantity = 1;

	public Sfx lootSound;
	public Sfx usedSound;
	public Sfx hitSound;
	public Sfx deadSound;
	public Sfx swingSound;

	public int minDrop;
	public int maxDrop;
	public DropsAsset drops;
	public bool canFlip;
	public int maxhp;
	public ItemType toolType;
	public int toolLevel;
	public int minLevelReq;
	public int toolDamage;
	public int trapDmg;

	public int damage;
	public float ammoSpeed;
	public float yBuffer;
	public float lifeTime;
	public float knockbackMultiplier = 1f;
	public ItemAsset ammo;
	public ItemAsset ammoLookup;

	public int extraHP;
	public int extraMP;
	public int extraStam;
	public int extraAtk;
	public int extraMagicAtk;
	public int extraDef;
	public ItemProperty[] ringProperties = new ItemProperty[0];

	public string Title
	{
		get { return GameController.instance.lang.Translate(title); }
	}

	public string Desc
	{
		get { return GameController.instance.lang.Translate(description); }
	}

	public int Quantity
	{
		get { return quantity; }
	}

	public int Damage
	{
		get { return damage; }
	}

	/// <summary>
	/// The weapon's own damage plus its attack bonus.
	/// </summary>
	public int MeleeAttack
	{
		get { return damage + extraAtk; }
	}

	public int Def
	{
		get { return extraDef; }
	}

	public bool Pet
	{
		get { return type == ItemType.Pet; }
	}
}
