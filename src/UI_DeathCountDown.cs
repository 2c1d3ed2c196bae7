using UnityEngine;

/// <summary>
/// The countdown panel shown while the player is dead. Only held by HudController; no script calls
/// into it.
/// </summary>
public class UI_DeathCountDown : MonoBehaviour
{
}
