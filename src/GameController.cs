using UnityEngine;

/// <summary>
/// The game's hub: holds every service and panel, the hero of the chosen save slot, and starts,
/// saves and ends games.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;
	public static bool fingHacker;
	public static bool ALPHA = false;

	public HudController hud;
	public SoundController sound;
	public Map map;
	public LanguageController lang;
	public TimeController time;
	public NetworkManager networkManager;
	public PlayerController player;
	public GoodsController goods;
	public FriendsController friends;
	public ServerController server;
	public TownController town;
	public DropManager dropManager;
	public ItemList itemList;
	public AdPromo adPromo;
	public Purchaser pppp;
	public Character hero;
	public ItemAsset coinCurrency;
	public ItemAsset survivalCurrency;
	public string uid;
	public int playerSlot;
	public bool charInited;
	/// <summary>
	/// Network name of the player prefab each player instantiates for itself.
	/// </summary>
	public string playerPrefab = "Player";
	public string updateUrl;

	bool playing;

	void Awake()
	{
		instance = this;
		// A confirmed cheater stays flagged in later sessions.
		fingHacker = ES2.Exists(Definitions.m_CharacterSavePath + "&tag=confirmhack");
		// The uid is made once and kept; an old one can be restored from the menu.
		uid = PlayerPrefs.GetString("uid", string.Empty);
		if (uid == string.Empty)
		{
			uid = Random.Range(10000000, 99999999).ToString();
			PlayerPrefs.SetString("uid", uid);
		}
	}

	public bool Playing
	{
		get { return playing; }
	}

	/// <summary>
	/// The switch to the game happens behind the screen transition.
	/// </summary>
	public void StartGame()
	{
		hud.Transition(BeginGame);
	}

	void BeginGame()
	{
		if (playing)
		{
			return;
		}
		playing = true;
		hud.StartGame();
		// The player's avatar loads the slot's inventory and equipment as it is made.
		PhotonNetwork.Instantiate(playerPrefab, map.townEntry.position, Quaternion.identity, 0);
		if (!PhotonNetwork.offlineMode)
		{
			hud.playerIndicator.Joined();
		}
		sound.PlayTownMusic();
		hud.giftSpinner.CheckForFreeSpin();
		// Continue on the ready screen: a saved survival zone is resumed.
		int savedZone = CheckSavedZone();
		if (PhotonNetwork.offlineMode && savedZone != -1)
		{
			map.Zone(savedZone).Init(false);
		}
	}

	/// <summary>
	/// An online session ended: a running game is saved and the menu returns.
	/// </summary>
	public void Menu()
	{
		hud.loading.SetActive(false);
		if (playing)
		{
			Save();
			hud.ReturnToMenu();
		}
	}

	/// <summary>
	/// Clears the world and every avatar. The hero and its inventory stay loaded in the menu.
	/// </summary>
	public void Reset()
	{
		playing = false;
		map.Reset();
		hud.status.Reset();
		for (int i = 0; i < networkManager.players.Count; i++)
		{
			if (networkManager.players[i] != null)
			{
				Destroy(networkManager.players[i].gameObject);
			}
		}
		networkManager.players.Clear();
		player = null;
	}

	public void Save()
	{
		if (!charInited)
		{
			return;
		}
		hud.inventory.Save();
		hud.storage.Save();
	}

	public void UpdateNow()
	{
		Application.OpenURL(updateUrl);
	}

	/// <summary>
	/// True when this player was ever flagged: confirmed cheating, an impossible survival record,
	/// a clock mismatch or a start without a hero.
	/// </summary>
	public bool Hacker()
	{
		return fingHacker
			|| ES2.Exists(Definitions.m_CharacterSavePath + "&tag=confirmhack")
			|| ES2.Exists(Definitions.m_CharacterSavePath + "&tag=hacker")
			|| ES2.Exists(Definitions.m_potentialHackPath);
	}

	/// <summary>
	/// The zone id of this slot's saved survival zone, or -1.
	/// </summary>
	public int CheckSavedZone()
	{
		foreach (SurvivalZoneController zone in map.GetComponentsInChildren<SurvivalZoneController>(true))
		{
			if (zone.HasSave())
			{
				return zone.zoneAsset.zoneId;
			}
		}
		return -1;
	}

	public string HeroSavePath(int slot)
	{
		return "hero" + slot + ".es";
	}

	/// <summary>
	/// The hero saved in that slot, or null.
	/// </summary>
	public Character ReadHero(int slot)
	{
		string path = HeroSavePath(slot);
		if (!ES2.Exists(path))
		{
			return null;
		}
		Character saved = new Character();
		saved.nickname = ES2.Load<string>(path + "?tag=nickname");
		saved.race = ES2.Load<int>(path + "?tag=race");
		saved.level = ES2.Load<int>(path + "?tag=level");
		saved.pet = ES2.Load<int>(path + "?tag=pet");
		return saved;
	}

	/// <summary>
	/// Another slot's hero stops saves of the inventory still in memory until its game starts.
	/// </summary>
	public bool LoadHero(int slot)
	{
		Character saved = ReadHero(slot);
		if (saved == null)
		{
			return false;
		}
		if (slot != playerSlot)
		{
			charInited = false;
		}
		playerSlot = slot;
		hero = saved;
		return true;
	}

	public void SaveHero(string path)
	{
		ES2.Save(hero.nickname, path + "?tag=nickname");
		ES2.Save(hero.race, path + "?tag=race");
		ES2.Save(hero.level, path + "?tag=level");
		ES2.Save(hero.pet, path + "?tag=pet");
	}
}
