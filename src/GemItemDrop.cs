/*
 * A dropped pickup that adds its quantity to the gem count instead of the inventory, so it has no
 * inventory-full branch. The looter removes it locally when playerId is -1 and over the network
 * otherwise, while other clients only fade it out and move it to the looter.
 */
using UnityEngine;
using DG.Tweening;

public class GemItemDrop : ItemDrop {
    protected override void RpcLoot(Vector3 pos, int playerId) {
        if (playerId == -1 || GameController.instance.player.NetID == playerId) {
            GameController.instance.goods.AddGem(quantity);
            GameController.instance.sound.PlaySfx(Sfx.gem);
            sprite.DOFade(0.5f, 0.5f);
            if (playerId == -1) {
                myTransform.DOMove(pos, 0.25f, false).OnComplete(Remove);
            } else {
                myTransform.DOMove(pos, 0.25f, false).OnComplete(DoNetworkRemove);
            }
        } else {
            sprite.DOFade(0f, 0.5f);
            myTransform.DOMove(pos, 0.25f, false);
        }
    }
}
