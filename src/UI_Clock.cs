using UnityEngine;
using TMPro;

/// <summary>
/// The HUD clock: the survival day and whether it is day or night, e.g. "Day 3" or "Night 3".
/// </summary>
public class UI_Clock : MonoBehaviour
{
	public TextMeshProUGUI label;

	public void SetDay(int day, bool dayTime)
	{
		label.text = GameController.instance.lang.Translate(dayTime ? "Day" : "Night") + " " + day;
	}
}
