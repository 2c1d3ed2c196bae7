/*
 * Implements a harvestable node owned by a Zone. Init places the node and restores full HP, and
 * Harvest checks the tool's type and level before dealing damage. Online, damage is applied
 * locally and relayed to others through the zone's RPC. At zero HP only the master client rolls
 * drops, and Remove unregisters the node, fades it out and then pools it.
 */
using UnityEngine;
using DG.Tweening;

public class Resource : Objects
{

	public int currentHp;

	public Zone myZone;

	protected override void Setup(){
		sprite.sprite = itemAsset.sprite;
	}

	public virtual void Init(float x, float y, Sprite sprite = null){
		inited = true;
		this.sprite.color = Color.white;

		if(sprite != null){
			this.sprite.sprite = sprite;
		}
		// Random.Range on ints excludes the upper bound, so this yields 0 or 1, a 50% chance to
		// flip.
		if(itemAsset.canFlip) this.sprite.flipX = Random.Range(0, 2) == 1;


		// z is fixed at -5 whatever the caller's layer.
		this.myTransform.localPosition = new Vector3(x, y, -5f);
		currentHp = this.itemAsset.maxhp;

		alive = true;
		collider.enabled = true;
	}
	public override bool Harvest (ItemAsset item)
	{
		// Returns true only when the hit lands and the node survives. It returns false for a kill,
		// a wrong tool, or a tool level below minLevelReq, which also shows a message.
		if(alive && item != null && item.type == itemAsset.toolType){
			if(item.toolLevel >= itemAsset.minLevelReq){
				TakeDamage(item.toolDamage);
				if(currentHp <= 0){
					alive = false;
					return false;
				}
				return true;
			}else{
				GameController.instance.hud.message.Show(Definitions.kNeedBetterEquipement, true);
				return false;
			}

		}

		return false;
	}

	protected virtual void TakeDamage(int dmg = 1){
		if(PhotonNetwork.offlineMode){
			RPCTakeDamage(dmg);
		}else{
			// Online, a node that is already dead neither takes damage nor relays it, while
			// offline mode skips that check.
			if(alive){
				RPCTakeDamage(dmg);
				myZone.PhotonView.RPC("RPCNodeTakeDamage", PhotonTargets.Others, new object[]{networkObjectId, dmg});
			}
		}
	}

	public override void RPCTakeDamage(int dmg){
		GameController.instance.sound.PlaySfx(itemAsset.hitSound);
		currentHp -= dmg;
		spriteTransform.DOShakePosition(0.25f, 0.25f, 10, 90f, false, true);
		// Because alive is cleared here, death handling runs once even if further damage arrives.
		if(alive && gameObject.activeInHierarchy && currentHp <= 0){
			alive = false;
			if(PhotonNetwork.isMasterClient){
				Drop();
			}
			Remove();
		}
	}

	protected void Drop(){
		// The +1 makes maxDrop inclusive, so min 1 and max 3 gives 1, 2 or 3.
		int count = Random.Range(itemAsset.minDrop, itemAsset.maxDrop + 1);
		if(count > 0){
			if(itemAsset.drops != null){
                itemAsset.drops.lootTable.rdsCount = count;
                var enumerator = itemAsset.drops.lootTable.rdsResult.GetEnumerator();

                while (enumerator.MoveNext()){
                    RDSItem item = enumerator.Current as RDSItem;
                    if(item.ItemAsset.prefab != null)
                    {
                        // Only assets with a prefab are dropped, one unit each, flung with a
                        // random -150..149 sideways and 200..249 upward.
                        GameController.instance.dropManager.DropItem(myTransform.position, Random.Range(-150, 150), Random.Range(200, 250), item.ItemAsset, 1, myZone.zoneAsset.zoneId,
                                                                    false);
                    }
                }
            }

		}
	}

	public override void Remove(){
		myZone.RemoveNetworkObject(networkObjectId);
		GameController.instance.sound.PlaySfx(itemAsset.deadSound);
		alive = false;
		collider.enabled = false;
		// The collider is disabled before the 0.5 s fade so the fading node takes no more hits.
		sprite.DOFade(0.0f, 0.5f).OnComplete(Sent);
	}

	/// <summary>
	/// Returns the faded node to its pool.
	/// </summary>
	void Sent(){
		base.Remove();
	}

	void OnEnable(){
		alive = true;
	}

	void OnDisable()
	{
		// Killing without completing means the fade's OnComplete does not pool an already disabled
		// node.
		DOTween.Kill(sprite);
		DOTween.Kill(spriteTransform);
	}
	
}
