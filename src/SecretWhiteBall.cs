/*
 * Shows a hidden button in the menu that awards prize on its 168th click. It appears only when a
 * character save exists and the prize has not been claimed before. Once the inventory accepts the
 * prize, a flag save marks it claimed and the object hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretWhiteBall : MonoBehaviour
{
	private const int REQUIRED = 168;
	public ItemAsset prize;
	public Button egg;
	public Image eggImg;

	int count;

	string savePath;
	public string achievementId = "ACHIEVEMENT_ID";

	bool canClick, isEnabled, started;

	void Awake()
	{
		savePath = Definitions.m_CharacterSavePath + "&tag=secretWhiteBall";

		isEnabled = true;
		canClick = false;
		egg.interactable = false;
		eggImg.enabled = false;

		// Either a claim flag or no character save hides it for good.
		if(ES2.Exists(savePath) || !ES2.Exists(Definitions.m_CharacterSavePath)){
			gameObject.SetActive(false);
			isEnabled = false;
		}
	}

	void Start(){
		started = true;
	}

	void OnEnable()
	{
		// The first OnEnable runs before Start, so the inventory check applies only to later
		// enables.
		if(started && isEnabled){
			if(GameController.instance.hud.inventory.ItemCountUnder(1)){
				canClick = false;
				egg.interactable = false;
				eggImg.enabled = false;
			}else{
				canClick = true;
				egg.interactable = true;
				eggImg.enabled = true;
			}
		}
	}

	public void Click()
	{
		if(!canClick){
			return;
		}
		count++;

		GameController.instance.sound.PlaySfx(Sfx.combineSlot);
		// The equality means only the 168th click can award. If the add is refused there, later
		// clicks do not retry.
		if(count == REQUIRED && GameController.instance.hud.inventory.AddToInventory(prize, 1, false)){
			GameController.instance.sound.PlaySfx(Sfx.bossEnd);
			ES2.Save(true, savePath);

			gameObject.SetActive(false);
			// Saves the inventory straight away so the prize persists along with the flag.
			GameController.instance.hud.inventory.Save();

			MyAnalytics.LogSuccess("SecretEggMenu");
			isEnabled = false;
		}
	}
}
