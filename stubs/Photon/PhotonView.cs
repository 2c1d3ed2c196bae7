// Stand-in for Photon PUN classic's behaviours and PhotonView: ownership and RPCs, run here by name and printed when they go to other players.
using System.Linq;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    /// <summary>PUN sends its callbacks by name; only the five the game overrides are declared.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnUpdatedFriendList() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    /// <summary>0: a scene object, which belongs to the master client.</summary>
    public int ownerId;

    public object[] instantiationData { get; set; }

    public PhotonPlayer owner { get { return ownerId == 0 ? PhotonNetwork.masterClient : PhotonNetwork.Find(ownerId); } }

    public bool isMine { get { return PhotonNetwork.offlineMode || owner == PhotonNetwork.player; } }

    /// <summary>All: runs here and goes to the others; Others: goes to the others; MasterClient: runs here when we are master, else goes to it.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        parameters = parameters ?? new object[0];
        string call = gameObject.name + "." + methodName + "(" + string.Join(", ", parameters.Select(p => p ?? "null")) + ")";
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
        {
            Host.Log.Write("[rpc to master] " + call);
            return;
        }
        if (target != PhotonTargets.Others)
            foreach (var b in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
                Host.Messages.Call(b, methodName, parameters);
        if (target != PhotonTargets.MasterClient && PhotonNetwork.othersHere) Host.Log.Write("[rpc to others] " + call);
    }
}
