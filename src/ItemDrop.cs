/*
 * A pickup thrown out by a force that becomes lootable one second later. Init registers it with
 * the map or a zone, applies the force and starts the timer. For networked drops it also replays
 * the throw on other clients through RpcInit. Touching a player leads to RpcLoot, which the master
 * client broadcasts for networked drops. The looter adds the item to its inventory and removes the
 * drop; when the inventory is full, the collider is re-enabled so the drop can be picked up later.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using DG.Tweening;

public class ItemDrop : Objects {
    private Rigidbody2D rigid;
    /// <summary>
    /// Local drops are looted and removed only on this client, without RPCs.
    /// </summary>
    private bool localDrop;
    private Vector2 dropForce;
    public bool lootable = true;
    protected int quantity = 1;
    protected override void Setup() {
        rigid = GetComponent<Rigidbody2D>();
        collider.enabled = false;
        sprite.sprite = itemAsset.sprite;
    }
    private void OnTriggerEnter2D(Collider2D other) {
        if (lootable && other.gameObject.layer == Definitions.kPlayerLayer) {
            // A local drop reacts only to this client's own player, and offline any player-layer
            // collider loots it. Online, only the master client decides, and it turns the collider
            // off first so the drop is claimed once.
            if (localDrop || PhotonNetwork.offlineMode) {
                if (localDrop) {
                    if (other.gameObject == GameController.instance.player.gameObject) {
                        RpcLoot(other.transform.position, -1);
                    }
                } else {
                    RpcLoot(other.transform.position, -1);
                }
            } else if (PhotonNetwork.isMasterClient) {
                collider.enabled = false;
                photonView.RPC("RpcLoot", PhotonTargets.All, new object[]{other.transform.position, other.GetComponent<PlayerController>().NetID});
            }
        }
    }
    public void Init(Vector3 start, int xForce, int yForce, int quantity = 1, int zone = 0, bool localDrop = false) {
        // Zone -1 files the drop under the map's own spawned list; any other value files it under
        // that zone's list.
        if (zone == -1) {
            GameController.instance.map.AddSpawned(this);
        } else {
            GameController.instance.map.Zone(zone).AddSpawned(this);
        }
        this.localDrop = localDrop;
        collider.enabled = false;
        sprite.color = Color.white;
        start.z = -5f;
        this.quantity = quantity;
        myTransform.position = start;
        dropForce.x = xForce;
        dropForce.y = yForce;
        rigid.AddForce(dropForce);
        // The coroutine is tagged with the instance ID so that OnDisable can stop it when the
        // object goes back to the pool.
        Timing.RunCoroutine(_Lootable(), GetInstanceID().ToString());
        if (!localDrop && !PhotonNetwork.offlineMode) {
            photonView.RPC("RpcInit", PhotonTargets.Others, new object[]{start, xForce, yForce, quantity});
        }
    }
    [PunRPC]
    private void RpcInit(Vector3 start, int xForce, int yForce, int quantity) {
        start.z = -5f;
        myTransform.position = start;
        this.quantity = quantity;
        dropForce.x = xForce;
        dropForce.y = yForce;
        rigid.AddForce(dropForce);
    }
    private IEnumerator<float> _Lootable() {
        float time = 0f;
        // Counts frame time until one second has passed; yielding 0 waits a single frame.
        while (time < 1f) {
            time += Time.deltaTime;
            yield return 0f;
        }
        collider.enabled = true;
    }
    [PunRPC]
    protected virtual void RpcLoot(Vector3 pos, int playerId) {
        try {
            if (playerId == -1 || GameController.instance.player.NetID == playerId) {
                if (GameController.instance.hud.inventory.AddToInventory(itemAsset, quantity, false)) {
                    GameController.instance.sound.PlaySfx(itemAsset.lootSound);
                    sprite.DOFade(0.5f, 0.5f);
                    if (playerId == -1) {
                        myTransform.DOMove(pos, 0.25f, false).OnComplete(Remove);
                    } else {
                        myTransform.DOMove(pos, 0.25f, false).OnComplete(DoNetworkRemove);
                    }
                    collider.enabled = false;
                } else {
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
                    // For networked drops, a full inventory makes the drop lootable again. The
                    // master client re-enables it on all clients, while any other client does so
                    // on the others and pushes its own copy locally.
                    if (!localDrop) {
                        if (PhotonNetwork.isMasterClient) {
                            photonView.RPC("RpcEnableCollider", PhotonTargets.All, new object[0]);
                        } else {
                            photonView.RPC("RpcEnableCollider", PhotonTargets.Others, new object[0]);
                            rigid.AddForce(dropForce);
                        }
                    }
                }
            } else {
                sprite.DOFade(0f, 0.5f);
                myTransform.DOMove(pos, 0.25f, false);
            }
        } catch (System.Exception) {
            throw new System.NullReferenceException("item drop fail?");
        }
    }
    [PunRPC]
    private void RpcEnableCollider() {
        sprite.DOComplete(false);
        myTransform.DOComplete(false);
        rigid.AddForce(dropForce);
        sprite.color = Color.white;
        Timing.RunCoroutine(_Lootable(), GetInstanceID().ToString());
    }
    protected void DoNetworkRemove() {
        // PhotonNetwork.Destroy is routed through the master client, so other clients ask it to
        // destroy the drop by RPC.
        if (PhotonNetwork.isMasterClient) {
            NetworkRemove();
        } else {
            photonView.RPC("NetworkRemove", PhotonTargets.MasterClient, new object[0]);
        }
    }
    [PunRPC]
    private void NetworkRemove() {
        PhotonNetwork.Destroy(gameObject);
    }
    private void OnDisable() {
        // Stops the lootable timer and any fades or moves, so a pooled object does not run old
        // callbacks.
        Timing.KillCoroutines(GetInstanceID().ToString());
        sprite.DOKill(false);
        myTransform.DOKill(false);
    }
}
