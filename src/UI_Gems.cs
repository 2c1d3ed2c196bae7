/*
 * Writes a gem count given by callers into the in-game label as decimal text.
 */
using TMPro;
using UnityEngine;

public class UI_Gems : MonoBehaviour
{

    public TextMeshProUGUI inGameGemCount;
    
    public void UpdateGemCount(int count)
    {
        inGameGemCount.text = count.ToString();
    }

    public void ToggleIAP()
    {
    }
}
