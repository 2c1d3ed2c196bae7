using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Character select and creation: the slot buttons load a saved hero or open creation for an empty
/// slot, where a nickname and a race make a new hero. Races past the first freeRaces stay locked
/// until a character card unlocks them; unlocks are kept in PlayerPrefs.
/// </summary>
public class UI_CharacterCreate : MonoBehaviour
{
	public string savePath;
	public CharacterRaceAsset[] races;
	public int freeRaces = 1;
	public InputField nicknameInput;
	public Image raceImage;
	public TextMeshProUGUI[] slotLabels;

	const string kEmptySlot = "Empty slot";

	int race;
	int creatingSlot;

	void Start()
	{
		ShowRace();
		RefreshSlots();
	}

	/// <summary>
	/// An index out of range (e.g. a bad network property) falls back to the first race.
	/// </summary>
	public CharacterRaceAsset RaceAssetAtIndex(int race)
	{
		if (race < 0 || race >= races.Length)
		{
			return races[0];
		}

		return races[race];
	}

	string UnlockKey(int character)
	{
		return "unlocked_race_" + character;
	}

	bool Unlocked(int race)
	{
		return race < freeRaces || PlayerPrefs.GetInt(UnlockKey(race), 0) == 1;
	}

	/// <summary>
	/// Called when a character card is looted; the card's character is a race index.
	/// </summary>
	public void UnlockCharacter(int character)
	{
		PlayerPrefs.SetInt(UnlockKey(character), 1);
	}

	public void SelectRace(int race)
	{
		GameController.instance.sound.PlayClick();

		if (race < 0 || race >= races.Length)
		{
			return;
		}

		if (!Unlocked(race))
		{
			GameController.instance.hud.message.Show("This character is locked");
			return;
		}

		this.race = race;
		ShowRace();
	}

	void ShowRace()
	{
		raceImage.sprite = RaceAssetAtIndex(race).sprite;
	}

	/// <summary>
	/// A slot with a saved hero loads it and goes to the ready screen; an empty one opens creation
	/// with that slot's save path.
	/// </summary>
	public void SelectSlot(int slot)
	{
		if (GameController.instance.LoadHero(slot))
		{
			GameController.instance.hud.menu.ReadyScreen();
		}
		else
		{
			creatingSlot = slot;
			GameController.instance.hud.menu.CreateCharacter(GameController.instance.HeroSavePath(slot));
		}
	}

	/// <summary>
	/// The new hero is saved to savePath and loaded as the slot's hero before the ready screen
	/// opens.
	/// </summary>
	public void Create()
	{
		string nickname = nicknameInput.text.Trim();

		if (nickname == string.Empty)
		{
			GameController.instance.sound.PlayClick();
			GameController.instance.hud.message.Show("Enter a nickname");
			return;
		}

		Character hero = new Character();
		hero.nickname = nickname;
		hero.race = race;
		hero.level = 1;

		GameController.instance.hero = hero;
		GameController.instance.SaveHero(savePath);
		GameController.instance.LoadHero(creatingSlot);

		RefreshSlots();
		GameController.instance.hud.menu.ReadyScreen();
	}

	public void RefreshSlots()
	{
		for (int i = 0; i < slotLabels.Length; i++)
		{
			Character saved = GameController.instance.ReadHero(i);
			slotLabels[i].text = saved != null ? saved.nickname : GameController.instance.lang.Translate(kEmptySlot);
		}
	}
}
