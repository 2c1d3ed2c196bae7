/*
 * Handles an Attack RPC from Photon by only logging it.
 */
using UnityEngine;

public class NetworkPlayer : Photon.MonoBehaviour {
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    [PunRPC]
    public void Attack() {
        Debug.Log("ATTACK");
    }
}
