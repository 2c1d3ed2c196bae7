/*
 * Syncs a Photon-owned object's position and rotation: the owner writes both, and other clients
 * read them as targets and ease toward them each frame.
 */
using UnityEngine;

public class NetworkEnemy : Photon.MonoBehaviour {
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    private void Update() {
        if (!photonView.isMine) {
            // A factor of Time.deltaTime times 5 closes about 8 percent of the gap per frame at 60
            // fps.
            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5f);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5f);
        }
    }
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isWriting) {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        } else {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
        }
    }
}
