public class NetworkPlayer : Photon.MonoBehaviour {
    private UnityEngine.Vector3 correctPlayerPos;
    private UnityEngine.Quaternion correctPlayerRot;
    public NetworkPlayer() {
    }
    [PunRPC]
    public void Attack() {
        UnityEngine.Debug.Log("ATTACK");
    }
}
