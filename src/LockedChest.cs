/*
 * A chest opened by a hit when it needs no key, or by interacting with its key, which costs one
 * key. Open plays the animation and invokes Reward half a second later, which runs GenerateLoot as
 * a coroutine. GenerateLoot rolls the loot table and drops each item that has a prefab. It then
 * waits five seconds, lets a keyed chest be opened again, and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LockedChest : Objects {
    public ItemAsset requiredKey;
    protected bool usable;
    protected Animator anim;
    public bool burst = true;
    protected WaitForSeconds saveWait = new WaitForSeconds(5f);
    protected WaitForSeconds delay = new WaitForSeconds(0.05f);
    protected override void Setup() {
        anim = GetComponentInChildren<Animator>();
        sprite.color = Color.white;
        collider.enabled = true;
        usable = true;
    }
    public override bool TakeHit(int dmg) {
        if (usable && requiredKey == null) {
            Open();
            return true;
        }
        return false;
    }
    public override void Interact(ItemAsset item) {
        if (usable) {
            if (requiredKey == null || item == requiredKey) {
                if (requiredKey != null) {
                    GameController.instance.hud.inventory.RemoveItems(item.id, 1);
                }
                Open();
            } else {
                // Without the right key, the translated text has %s replaced by the key's title,
                // and the sprite shakes.
                GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kNeedText).Replace("%s", requiredKey.Title), true);
                spriteTransform.DOShakePosition(0.25f, 0.25f, 10, 90f, false, true);
            }
        }
    }
    private void Open() {
        usable = false;
        MyAnalytics.LogClick(name, "LockedChest");
        anim.SetTrigger(Definitions.anim_Open);
        Invoke("Reward", 0.5f);
    }
    protected void Reward() {
        StartCoroutine(GenerateLoot());
    }
    protected virtual IEnumerator GenerateLoot() {
        bool hacker = GameController.fingHacker;
        int zoneId = GameController.instance.map.myCurrentZone;
        // Random.Range with ints excludes the upper bound, so a keyless chest rolls 1 to 5 items.
        itemAsset.drops.lootTable.rdsCount = requiredKey == null ? Random.Range(1, 6) : itemAsset.minDrop;
        // When GameController.fingHacker is set, the count drops to 1 and only items with a rarity
        // value above 500 are dropped.
        if (hacker) {
            MyAnalytics.LogSuccess("hacker locked chest override");
            itemAsset.drops.lootTable.rdsCount = 1;
        }
        IEnumerator<rds.IRDSObject> enumerator = itemAsset.drops.lootTable.rdsResult.GetEnumerator();
        while (enumerator.MoveNext()) {
            RDSItem obj = enumerator.Current as RDSItem;
            if (obj.ItemAsset.prefab != null) {
                if (!hacker || (int)obj.ItemAsset.rarity > 500) {
                    // The integer ranges give a sideways force of -150 to 149 and an upward force
                    // of 200 to 249.
                    GameController.instance.dropManager.DropItem(myTransform.position, Random.Range(-150, 150), Random.Range(200, 250), obj.ItemAsset, obj.ItemAsset.Quantity, zoneId, true);
                }
            }
            // With burst off, items come out 0.05 seconds apart.
            if (!burst) {
                yield return delay;
            }
        }
        yield return saveWait;
        if (requiredKey != null) {
            Reset();
        }
        GameController.instance.Save();
    }
    protected void Reset() {
        anim.SetTrigger(Definitions.anim_Idle);
        if (requiredKey != null) {
            usable = true;
        }
    }
    private void Disable() {
        usable = false;
        collider.enabled = false;
    }
}
