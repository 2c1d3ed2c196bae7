using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// A player's avatar. The local one attacks through the HUD's action button, takes damage, dies and
/// is revived, and wears the equipment; every avatar shows its owner's equipment from the owner's
/// network properties.
/// </summary>
public class PlayerController : Photon.MonoBehaviour
{
	public bool dead;
	public float reach = 1.5f;
	public float statusTime = 5f;
	public float regenInterval = 5f;
	public PlayerSprite playerSprite;
	// Active only while dead, so a teammate touching it revives this player.
	public PlayerResurrect resurrect;
	public SpriteRenderer bodySprite;
	public SpriteRenderer helmSprite;
	public SpriteRenderer armorSprite;
	public SpriteRenderer weaponSprite;
	public SpriteRenderer shieldSprite;
	public SpriteRenderer petSprite;

	Talvoria.PlayerStats stats = new Talvoria.PlayerStats();
	ItemAsset weapon;
	int pet;
	bool left;
	float lastX;
	float regen;
	Rigidbody2D rigid;
	Collider2D[] results = new Collider2D[50];

	void Awake()
	{
		rigid = GetComponent<Rigidbody2D>();
		photonView.owner.TagObject = this;
		GameController.instance.networkManager.AddPlayer(this);
		if (photonView.isMine)
		{
			GameController.instance.player = this;
			Init();
		}
		else if (GameController.instance.player != null)
		{
			GameController.instance.hud.playerIndicator.Add(photonView.owner);
		}
	}

	void Start()
	{
		lastX = transform.position.x;
		UpdateArmorSprite();
		UpdateHelmSprite();
		UpdateWeaponSprite();
		UpdateShieldSprite();
	}

	/// <summary>
	/// Base stats from the hero's race, then the slot's inventory, equipment and storage.
	/// </summary>
	void Init()
	{
		CharacterRaceAsset race = GameController.instance.hud.characterCreate.RaceAssetAtIndex(GameController.instance.hero.race);
		stats.StatsFromBase(race);
		bodySprite.sprite = race.sprite;
		resurrect.gameObject.SetActive(false);
		GameController.instance.hud.inventory.Load();
		GameController.instance.hud.inventory.LoadEquipment();
		GameController.instance.hud.storage.Load();
		stats.currentHP = stats.MaxHP;
		stats.currentMP = stats.MaxMP;
		stats.currentStamina = stats.MaxStamina;
		GameController.instance.charInited = true;
		SetProperty("dead", 0);
		UpdateBars();
	}

	void Update()
	{
		// Facing follows the last sideways movement.
		float x = transform.position.x;
		if (x < lastX - 0.001f) left = true;
		else if (x > lastX + 0.001f) left = false;
		lastX = x;

		if (!photonView.isMine || dead)
		{
			return;
		}
		// Rings with a regen property give back one point every interval.
		regen += Time.deltaTime;
		if (regen >= regenInterval)
		{
			regen = 0;
			if ((stats.CanRegenHP && stats.AddHP(1)) | (stats.CanRegenMP && stats.AddMP(1)))
			{
				UpdateBars();
			}
		}
	}

	public PhotonView PhotonView
	{
		get { return photonView; }
	}

	public int NetID
	{
		get { return photonView.owner.ID; }
	}

	public bool Left
	{
		get { return left; }
	}

	public Vector3 Position
	{
		get { return transform.position; }
	}

	public Talvoria.PlayerStats Stats
	{
		get { return stats; }
	}

	/// <summary>
	/// A weapon with ammo fires it, a magic item casts its effect; otherwise everything in reach is
	/// hit: enemies take damage, resources are harvested with the held item, objects are used with
	/// it, and the nearest NPC gives its quest or talks.
	/// </summary>
	public void Attack()
	{
		if (dead)
		{
			return;
		}
		if (weapon != null && weapon.ammo != null)
		{
			Shoot();
			return;
		}
		if (weapon != null && weapon.type == ItemType.Magic)
		{
			GameObject effect = FastPoolManager.GetPool(weapon.id, weapon.prefab).FastInstantiate();
			effect.transform.position = Position;
			GameController.instance.hud.inventory.UseEquipped();
			return;
		}
		if (weapon != null)
		{
			GameController.instance.sound.PlaySfx(weapon.swingSound);
		}

		int damage = (weapon == null ? 1 : weapon.MeleeAttack) + stats.ExtraDamageValue;
		float knockback = weapon == null ? 1f : weapon.knockbackMultiplier;
		int count = Physics2D.OverlapCircleNonAlloc(Position, reach, results, ~0);
		Npc nearest = null;
		for (int i = 0; i < count; i++)
		{
			GameObject target = results[i].gameObject;
			if (target == gameObject)
			{
				continue;
			}
			Npc npc = target.GetComponent<Npc>();
			Unit unit = target.GetComponent<Unit>();
			Resource resource = target.GetComponent<Resource>();
			Objects obj = target.GetComponent<Objects>();
			if (npc != null)
			{
				if (nearest == null || Vector3.Distance(Position, npc.transform.position) < Vector3.Distance(Position, nearest.transform.position))
				{
					nearest = npc;
				}
			}
			else if (unit != null)
			{
				unit.TakeDamage(damage, knockback);
			}
			else if (resource != null)
			{
				// A wrong tool gets no word from the node itself, so the player is told what it needs.
				if (!resource.Harvest(weapon) && resource.alive && (weapon == null || weapon.type != resource.itemAsset.toolType))
				{
					ShowNeed(GameController.instance.lang.Translate(resource.itemAsset.toolType.ToString()));
				}
			}
			else if (obj != null)
			{
				obj.Interact(weapon);
				obj.TakeHit(damage);
			}
		}
		if (nearest != null && !nearest.HasQuest())
		{
			nearest.Talk();
		}
	}

	/// <summary>
	/// Tells the player what an action needs: "Need" and the item's name.
	/// </summary>
	void ShowNeed(string what)
	{
		GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kNeedText).Replace("%s", what), false);
	}

	/// <summary>
	/// Each shot uses one of the weapon's ammo items when it names one.
	/// </summary>
	void Shoot()
	{
		if (weapon.ammoLookup != null)
		{
			if (!GameController.instance.hud.inventory.HaveItems(weapon.ammoLookup.id, 1))
			{
				ShowNeed(weapon.ammoLookup.Title);
				return;
			}
			GameController.instance.hud.inventory.RemoveItems(weapon.ammoLookup.id, 1);
		}
		GameObject shot = FastPoolManager.GetPool(weapon.ammo.id, weapon.ammo.prefab).FastInstantiate();
		shot.GetComponent<Ammo>().Shoot(left ? -1 : 1, Position, stats.ExtraDamageValue);
	}

	/// <summary>
	/// Defense takes off damage down to 1. Returns true when this hit killed the player. A remote
	/// avatar only shows the hit; its owner's game takes it.
	/// </summary>
	public bool TakeDamage(int damage)
	{
		if (dead)
		{
			return false;
		}
		int dmg = Mathf.Max(1, damage - stats.ExtraDefenseValue);
		ShowText(dmg, false);
		playerSprite.Flash();
		if (!photonView.isMine)
		{
			return false;
		}
		bool alive = stats.TakeDamage(dmg);
		UpdateBars();
		if (!alive)
		{
			Die();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Alone (or offline) the game is over at once; in a group it is over when every player is
	/// dead, and until then a teammate can revive this one.
	/// </summary>
	void Die()
	{
		dead = true;
		StopMoving();
		GameController.instance.hud.status.Reset();
		stats.ClearStatus();
		resurrect.gameObject.SetActive(true);
		SetProperty("dead", 1);
		MyAnalytics.LogDead(GameController.instance.map.myCurrentZone.ToString(), "damage");
		if (PhotonNetwork.offlineMode || PhotonNetwork.playerList.Length == 1)
		{
			RPCGameOver();
			return;
		}
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			if ((int)PhotonNetwork.playerList[i].customProperties["dead"] == 0)
			{
				return;
			}
		}
		photonView.RPC("RPCGameOver", PhotonTargets.All);
	}

	[PunRPC]
	public void RPCGameOver()
	{
		GameController.instance.hud.ShowGameover(true, GameController.instance.map.myCurrentZone, (int)GameController.instance.time.day, GameController.instance.map.InSurvivalZone);
	}

	public void Resurrect()
	{
		dead = false;
		stats.currentHP = stats.MaxHP;
		resurrect.gameObject.SetActive(false);
		SetProperty("dead", 0);
		UpdateBars();
	}

	/// <summary>
	/// Back in town alive; a survival run that ended in death is not kept.
	/// </summary>
	public void ResurrectAtTown()
	{
		if (GameController.instance.map.InSurvivalZone)
		{
			((SurvivalZoneController)GameController.instance.map.CurrentZone).DeleteSurvivalSave();
		}
		if (GameController.instance.map.CurrentZone != null)
		{
			GameController.instance.map.CurrentZone.ExitZone(false);
		}
		Resurrect();
	}

	public void AddStatus(StatusType status)
	{
		if (status != StatusType.None && photonView.isMine)
		{
			GameController.instance.hud.status.AddStatus((UnitStatus)((int)status - 1), statusTime);
		}
	}

	/// <summary>
	/// Poison takes one hit point a second while it lasts.
	/// </summary>
	public void StatusCountdown(UnitStatus status)
	{
		if (status == UnitStatus.Poisoned)
		{
			Timing.RunCoroutine(_Poison(), StatusTag(status));
		}
	}

	public void RemoveStatusCountdown(UnitStatus status)
	{
		Timing.KillCoroutines(StatusTag(status));
	}

	string StatusTag(UnitStatus status)
	{
		return "status" + GetInstanceID() + status;
	}

	IEnumerator<float> _Poison()
	{
		while (!dead)
		{
			yield return Timing.WaitForSeconds(1f);
			if (stats.currentHP > 1)
			{
				TakeDamage(1);
			}
		}
	}

	public void AddHP(int value)
	{
		stats.AddHP(value);
		UpdateBars();
	}

	public void HealText(int value)
	{
		ShowText(value, true);
	}

	void ShowText(int value, bool heal)
	{
		DamageText text = FastPoolManager.GetPool(Definitions.kDmgTextPoolId).FastInstantiate().GetComponent<DamageText>();
		if (heal)
		{
			text.SetHeal(value, null, false, Position);
		}
		else
		{
			text.SetDamage(value, null, false, Position);
		}
	}

	void UpdateBars()
	{
		GameController.instance.hud.hp.UpdateBar(Mathf.Max(0, stats.currentHP), stats.MaxHP);
		GameController.instance.hud.mp.UpdateBar(stats.currentMP, stats.MaxMP);
		GameController.instance.hud.stamina.UpdateBar(stats.currentStamina, stats.MaxStamina);
	}

	/// <summary>
	/// Weapon: the held item (a pet item summons its pet). Other slots: the item's bonuses go to
	/// that equipment slot (slotIndex is the EquipSlot), and rings also give their property.
	/// </summary>
	public void EquipItem(ItemType slotType, ItemAsset item, int slotIndex)
	{
		if (item != null)
		{
			MyAnalytics.LogEquip(item.title);
		}
		if (slotType == ItemType.Weapon)
		{
			weapon = item;
			if (item != null && item.Pet)
			{
				SummonPet(item);
			}
			SetProperty("weap", item == null ? 0 : item.id);
			UpdateWeaponSprite();
			return;
		}

		EquipSlot slot = (EquipSlot)slotIndex;
		stats.ExtraHP(slot, item == null ? 0 : item.extraHP);
		stats.ExtraMP(slot, item == null ? 0 : item.extraMP);
		stats.ExtraStamina(slot, item == null ? 0 : item.extraStam);
		stats.ExtraDamage(slot, item == null ? 0 : item.extraAtk);
		stats.ExtraMDamage(slot, item == null ? 0 : item.extraMagicAtk);
		stats.ExtraDefense(slot, item == null ? 0 : item.extraDef);
		ItemProperty property = item == null || item.ringProperties.Length == 0 ? ItemProperty.None : item.ringProperties[0];
		if (slot == EquipSlot.Ring1)
		{
			stats.ring1 = property;
		}
		else if (slot == EquipSlot.Ring2)
		{
			stats.ring2 = property;
		}

		int id = item == null ? 0 : item.id;
		if (slotType == ItemType.Helm)
		{
			SetProperty("helm", id);
			UpdateHelmSprite();
		}
		else if (slotType == ItemType.Armor)
		{
			SetProperty("body", id);
			UpdateArmorSprite();
		}
		else if (slotType == ItemType.Shield)
		{
			SetProperty("shield", id);
			UpdateShieldSprite();
		}
		if (GameController.instance.hud.charInfo.mainContainer.activeSelf)
		{
			GameController.instance.hud.charInfo.Show();
		}
		UpdateBars();
	}

	void SummonPet(ItemAsset item)
	{
		pet = item.id;
		GameController.instance.hero.pet = item.id;
		petSprite.sprite = item.sprite;
		petSprite.enabled = true;
	}

	public void UnsummonPet(int assetId)
	{
		if (pet == assetId)
		{
			pet = 0;
			GameController.instance.hero.pet = 0;
			petSprite.sprite = null;
			petSprite.enabled = false;
		}
	}

	public void StopMoving()
	{
		rigid.velocity = Vector2.zero;
	}

	void SetProperty(string key, int value)
	{
		if (photonView.isMine)
		{
			Hashtable property = new Hashtable();
			property[key] = value;
			PhotonNetwork.player.SetCustomProperties(property);
		}
	}

	void ShowEquipment(SpriteRenderer renderer, string key)
	{
		object id = photonView.owner.customProperties[key];
		renderer.sprite = id == null ? null : GameController.instance.itemList.Sprite((int)id);
		renderer.enabled = renderer.sprite != null;
	}

	public void UpdateArmorSprite()
	{
		ShowEquipment(armorSprite, "body");
	}

	public void UpdateHelmSprite()
	{
		ShowEquipment(helmSprite, "helm");
	}

	public void UpdateWeaponSprite()
	{
		ShowEquipment(weaponSprite, "weap");
	}

	public void UpdateShieldSprite()
	{
		ShowEquipment(shieldSprite, "shield");
	}
}
