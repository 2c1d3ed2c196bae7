using UnityEngine;

/// <summary>
/// The HUD's chat panel. Only held by HudController; no script calls into it.
/// </summary>
public class UI_Chat : MonoBehaviour
{
}
