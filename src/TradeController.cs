/*
 * Assigns players to trade nodes: node 0 always goes to the local player, and remote players take
 * the first node from 1 onward with no owner. Later calls find a remote player's node by owner to
 * load an item, reset it, or free it when they leave.
 */
using UnityEngine;

public class TradeController : MonoBehaviour {
	public TradeNode[] nodes;

	public void PlayerJoin(PhotonPlayer player) {
		if (player.isLocal) {
			nodes [0].SetOwner (player);
			return;
		}
		// If every remote node already has an owner, the player gets none.
		for (int i=1; i<this.nodes.Length; i++) {
			if (nodes [i].Owner == null) {
				nodes [i].SetOwner (player);
				nodes [i].LoadItemContent ();
				break;
			}
		}
	}

	public void Clear() {
		for (int i=1 ; i<nodes.Length ; i++) {
			nodes [i].SetOwner (null);
		}
	}

	public void FindAndClear(PhotonPlayer player) {
		for (int i = 1; i < this.nodes.Length; i++) {
			if (nodes [i].Owner == player) {
				// Loads id -1 with zero quantity and cost but keeps the owner, unlike PlayerLeft.
				nodes [i].LoadNetworkItem (-1, 0, 0);
				break;
			}
		}
	}

	public void FindAndLoad(PhotonPlayer player, int id, int cost, int qty) {
		for (int i = 1; i < this.nodes.Length; i++) {
			if (nodes [i].Owner == player) {
				nodes [i].LoadNetworkItem (id, qty, cost);
				break;
			}
		}
	}

	public void PlayerLeft(PhotonPlayer player) {
		if (player.isLocal)
			return;
		for (int i=1; i<this.nodes.Length; i++) {
			if (nodes [i].Owner == player) {
				nodes [i].SetOwner (null);
				break;
			}
		}
	}
}
