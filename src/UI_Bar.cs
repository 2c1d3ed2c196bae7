using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One of the player's hp, mp or stamina bars: the slider shows the filled fraction and the label
/// "current/max".
/// </summary>
public class UI_Bar : MonoBehaviour
{
	public Slider bar;
	public TextMeshProUGUI label;

	/// <summary>
	/// The fraction is clamped to 0..1, since hp can drop below zero; a max of 0 shows an empty bar.
	/// </summary>
	public void UpdateBar(int current, int max)
	{
		label.text = current + "/" + max;
		bar.value = max > 0 ? Mathf.Clamp01((float)current / max) : 0f;
	}
}
