/*
 * Implements a portal that the local player activates by overlapping it. Activation comes through
 * TakeHit, either from outside or automatically on entry when isTriggerEnter is set. An exit
 * portal leaves zone fromZone, and any other portal initialises its target zone after quest and
 * inventory checks. The master client broadcasts opening and closing over RPC.
 */
using UnityEngine;
using DG.Tweening;

public class Teleporter : Objects 
{
	public Transform destination;
	public int fromZone = -1;
	public bool exit;

	public ZoneAsset zoneAsset;
	public TMPro.TextMeshPro title;

	public DeathEffect enableEffect;

	public bool isTriggerEnter;

	public Sfx sfx;

	bool usable;

	/// <summary>
	/// Closes the portal locally without broadcasting.
	/// </summary>
	public void Reset(){
		RPCEnableTeleporter(false);
	}

	void Start(){
		title.gameObject.SetActive(false);
		
		if(zoneAsset != null)
		{
			sprite.sprite = zoneAsset.portalSprite;
			title.text = GameController.instance.lang.Translate(zoneAsset.zoneTitle);
		}
	}
	
	public override bool TakeHit (int hit)
	{
		if(usable){
			if(exit){
				// Exit takes precedence, and an entry portal additionally needs a zoneId other
				// than -1.
				ExitZone(isTriggerEnter);
			}else
			if(zoneAsset.zoneId != -1) {
				EnterZone(isTriggerEnter);
			}
		}
		// Returns true whether or not the portal was used.
		return true;
	}

	private void ExitZone(bool isTriggerEnter)
	{
		// A run left alive through the exit is over, so its survival save goes.
		GameController.instance.map.Delete();
		GameController.instance.map.Zone(fromZone).ExitZone(!isTriggerEnter);

		// A closeOnUse portal with fromZone -1 closes after use, locally only.
		if(fromZone == -1 && zoneAsset.closeOnUse){
			RPCEnableTeleporter(false);
		}
	}

	private void EnterZone(bool isTriggerEnter)
	{
		// Offline, an owner who has a quest blocks entry silently.
		if(PhotonNetwork.offlineMode && zoneAsset.npcOwner != null && zoneAsset.npcOwner.HasQuest()){
			return;
		}

		if(zoneAsset.npcOwner != null && zoneAsset.npcOwner.HasQuest()){
		}

		if(zoneAsset.EighItemsMax || zoneAsset.OneItemMax)
		{
			// Zones with item limits allow 8 or 1 items, and npcOwner must be set because its
			// dialog is shown on refusal.
			int required = zoneAsset.EighItemsMax ? 8 : 1;
			
			if(!GameController.instance.hud.inventory.ItemCountUnder(required)){
				GameController.instance.hud.conversation.Show(zoneAsset.npcOwner.dialogAnim, 
				                                              GameController.instance.lang.Translate(zoneAsset.npcOwner.npcName),
				                                              zoneAsset.npcOwner.errorDialog, null);
				return;
			}
		}

		if(fromZone == -1 && zoneAsset.closeOnUse){
			RPCEnableTeleporter(false);
		}

		GameController.instance.map.Zone(zoneAsset.zoneId).Init(!isTriggerEnter);
		
		// Saves the game only when entering from a portal with fromZone -1.
		if(fromZone == -1){
			GameController.instance.Save();
		}
	}

	void OnTriggerEnter2D(Collider2D col){
		// Only the local player's own collider counts, and any collider on the player layer must
		// carry a PlayerController.
		if(col.gameObject.layer == Definitions.kPlayerLayer && col.GetComponent<PlayerController>().PhotonView.isMine){
			usable = true;
			title.gameObject.SetActive(true);

			if(isTriggerEnter){
				TakeHit(1);
			}
		}
	}

	void OnTriggerExit2D(Collider2D col){
		if(col.gameObject.layer == Definitions.kPlayerLayer && col.GetComponent<PlayerController>().PhotonView.isMine){
			usable = false;
			title.gameObject.SetActive(false);
		}
	}

	public void EnableTeleporter(bool enable, bool force = false)
	{
		// Offline, the change applies locally, and the master client sends it to all clients
		// including itself. Other clients change state only when force is set, and then only
		// locally.
		if(PhotonNetwork.offlineMode){
			RPCEnableTeleporter(enable);
		}else
		if(PhotonNetwork.isMasterClient){
			photonView.RPC("RPCEnableTeleporter", PhotonTargets.All, new object[]{enable});
		}else
		if(force){
			RPCEnableTeleporter(enable);
		}
		
	}

	public bool Enabled{
		get{
			// The collider state doubles as the open state.
			return collider.enabled;
		}
	}

	[PunRPC]
	public void RPCEnableTeleporter(bool enable){
		collider.enabled = enable;
		if(enable)
		{
			sprite.enabled = enable;
			// Alpha is reset to 0 and then faded to 1 over one second.
			sprite.DOFade(0, 0);
			sprite.DOFade(1.0f, 1.0f);
			GameController.instance.sound.PlaySfx(Sfx.portalOpen);

			// Only enum values above 10000 are used as pool ids, and the effect spawns 0.5 above
			// the portal.
			if((int)enableEffect > 10000){
				GameObject effect = FastPoolManager.GetPool((int)enableEffect).FastInstantiate();

				Vector3 pos = myTransform.position; 
				pos.y += 0.5f;

				effect.transform.position = pos;
			}

			title.gameObject.SetActive(true);
		}else{
			sprite.enabled = enable;
			title.gameObject.SetActive(false);
		}
	}
}
