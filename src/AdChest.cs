/*
 * A chest that opens only after an ad is watched. Init registers it with the map's spawned objects
 * and leaves it unusable; a player-layer collider entering its trigger makes it usable and shows
 * the prompt, and leaving clears both. Interact disables it and asks AdManager to show an ad. The
 * ad's callback, Open, plays the animation and invokes the inherited Reward half a second later,
 * which runs this class's GenerateLoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class AdChest : LockedChest {
    public GameObject text;
    public TextMeshPro textMesh;
    public void Init(Vector2 position) {
        GameController.instance.map.AddSpawned(this);
        myTransform.position = position;
        sprite.color = Color.white;
        collider.enabled = true;
        usable = false;
        text.SetActive(false);
        textMesh.text = GameController.instance.lang.Translate(Definitions.kWatchAdOpen);
    }
    public override void Interact(ItemAsset item) {
        // Disable runs before the ad so a second interaction cannot request another ad; the
        // collider stays off until Init enables it again.
        if (usable) {
            MyAnalytics.LogClick("AdChestOpen", "Ad");
            Disable();
            AdManager.instance.ShowAdWithCallback(Open);
        }
    }
    private void Open() {
        GameController.instance.adPromo.AdChestOpened();
        text.SetActive(false);
        anim.SetTrigger(Definitions.anim_Open);
        Invoke("Reward", 0.5f);
    }
    protected override IEnumerator GenerateLoot() {
        // Always drops minDrop items, with none of the base chest's random count or hacker check,
        // and it never resets after saving.
        int loot = itemAsset.minDrop;
        int zoneId = GameController.instance.map.myCurrentZone;
        itemAsset.drops.lootTable.rdsCount = loot;
        IEnumerator<rds.IRDSObject> enumerator = itemAsset.drops.lootTable.rdsResult.GetEnumerator();
        while (enumerator.MoveNext()) {
            RDSItem obj = enumerator.Current as RDSItem;
            if (obj.ItemAsset.prefab != null) {
                GameController.instance.dropManager.DropItem(myTransform.position, Random.Range(-150, 150), Random.Range(200, 250), obj.ItemAsset, obj.ItemAsset.Quantity, zoneId, true);
            }
            if (!burst) {
                yield return delay;
            }
        }
        yield return saveWait;
        GameController.instance.Save();
    }
    private void Disable() {
        usable = false;
        collider.enabled = false;
        text.SetActive(false);
    }
    private void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.layer == Definitions.kPlayerLayer) {
            usable = true;
            text.SetActive(true);
        }
    }
    private void OnTriggerExit2D(Collider2D col) {
        if (col.gameObject.layer == Definitions.kPlayerLayer) {
            usable = false;
            text.SetActive(false);
        }
    }
}
