public class NetworkEnemy : Photon.MonoBehaviour {
    private UnityEngine.Vector3 correctPlayerPos;
    private UnityEngine.Quaternion correctPlayerRot;
    public NetworkEnemy() {
    }
    private void Update() {
        if (!photonView.isMine) {
            base.transform.position = UnityEngine.Vector3.Lerp(base.transform.position, correctPlayerPos, UnityEngine.Time.deltaTime * 5f);
            base.transform.rotation = UnityEngine.Quaternion.Lerp(base.transform.rotation, correctPlayerRot, UnityEngine.Time.deltaTime * 5f);
        }
    }
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isWriting) {
            stream.SendNext(base.transform.position);
            stream.SendNext(base.transform.rotation);
        } else {
            correctPlayerPos = (UnityEngine.Vector3)stream.ReceiveNext();
            correctPlayerRot = (UnityEngine.Quaternion)stream.ReceiveNext();
        }
    }
}
