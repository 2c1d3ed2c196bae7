using UnityEngine;
using TMPro;

/// <summary>
/// The character panel beside the inventory: the hero's nickname and the player's max hp, mp and
/// stamina and equipment attack and defense bonuses, read each time it is shown and, while it is
/// open, each time the equipment changes (PlayerController.EquipItem).
/// </summary>
public class UI_CharacterInfo : MonoBehaviour
{
	public GameObject mainContainer;
	public TextMeshProUGUI nickname;
	public TextMeshProUGUI hpText;
	public TextMeshProUGUI mpText;
	public TextMeshProUGUI staminaText;
	public TextMeshProUGUI damageText;
	public TextMeshProUGUI defenseText;

	public void Show()
	{
		mainContainer.SetActive(true);

		if (GameController.instance.hero != null)
		{
			nickname.text = GameController.instance.hero.nickname;
		}

		PlayerController player = GameController.instance.player;

		if (player != null)
		{
			Talvoria.PlayerStats stats = player.Stats;
			hpText.text = "HP " + stats.MaxHP;
			mpText.text = "MP " + stats.MaxMP;
			staminaText.text = "STA " + stats.MaxStamina;
			damageText.text = Definitions.AtkStr(stats.ExtraDamageValue);
			defenseText.text = Definitions.DefStr(stats.ExtraDefenseValue);
		}
	}

	public void Hide()
	{
		mainContainer.SetActive(false);
	}
}
