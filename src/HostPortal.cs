/*
 * A portal that appears when the master client advertises a zone through its custom properties,
 * and takes the local player there when hit. CheckHostForPortal reads the master client's zone and
 * nickname and shows the portal for any zone other than -1. A hit initialises that zone, saves the
 * game, and hides the portal again.
 */
using TMPro;

public class HostPortal : Objects {
    private int zone;
    public TextMeshPro title;
    private void Awake() {
        Disable();
    }
    public override bool TakeHit(int hit) {
        Enter();
        return true;
    }
    public void CheckHostForPortal() {
        for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++) {
            PhotonPlayer player = PhotonNetwork.otherPlayers[i];
            if (player.isMasterClient) {
                if ((int)player.customProperties["zone"] != -1) {
                    zone = (int)player.customProperties["zone"];
                    gameObject.SetActive(true);
                    title.text = player.customProperties["nickname"].ToString();
                } else {
                    zone = -1;
                    Disable();
                }
            }
        }
    }
    private void Enter() {
        if (zone != -1) {
            GameController.instance.map.Zone(zone).Init(true);
            GameController.instance.Save();
        }
        Disable();
    }
    public void Disable() {
        gameObject.SetActive(false);
    }
}
