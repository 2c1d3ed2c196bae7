/*
 * Keeps values that several scripts and the network must agree on in one place: Easy Save file
 * names, physics layers, pool ids, animator parameter hashes and English message keys. Callers
 * translate a key with LanguageController.Translate first and then swap its placeholders with
 * string.Replace, as PlayerController.ShowNeed does with %s, so every translation has to keep the
 * placeholder text intact.
 */
using UnityEngine;

/// <summary>
/// Constants and string helpers shared by the game's scripts. Text constants are lookup keys for
/// the language files; layers and pool ids must match the scene.
/// </summary>
public static class Definitions
{
	public const string VERSION = "1.7";
	public const string AAEnKey = "pixelkey";
	/// <summary>
	/// GameController tests this path with tags appended, such as confirmhack and hacker.
	/// </summary>
	public const string m_CharacterSavePath = "character.es";
	/// <summary>
	/// The file's existence alone makes GameController.Hacker return true.
	/// </summary>
	public const string m_potentialHackPath = "ph.es";

	/// <summary>
	/// These must equal the layer indices configured in the project settings.
	/// </summary>
	public const int kPlayerLayer = 8;
	public const int kEnemyLayer = 9;
	public const int kEnemyMissile = 10;
	public const int kBlockTrap = 11;

	/// <summary>
	/// PlayerController.ShowText takes damage and heal numbers from this pool; item ids and
	/// DeathEffect values are pool ids too, so none may equal it.
	/// </summary>
	public const int kDmgTextPoolId = 10100;
	// Photon's error code for a room that is full.
	public const int kGameFullError = 32765;

	/// <summary>
	/// Hashed once when the class loads; each name must match an Animator parameter.
	/// </summary>
	public static readonly int anim_Open = Animator.StringToHash("Open");
	public static readonly int anim_Idle = Animator.StringToHash("Idle");
	public static readonly int anim_Move = Animator.StringToHash("Move");
	public static readonly int anim_Attack = Animator.StringToHash("Attack");
	public static readonly int anim_Charging = Animator.StringToHash("Charging");
	public static readonly int anim_Direction = Animator.StringToHash("Direction");

	// Fully transparent black: faded panels start here and tween their alpha up.
	public static readonly Color m_FadedBlack = new Color(0f, 0f, 0f, 0f);

	public const string kWatchAdOpen = "Watch an ad to open";
	public const string kNotHost = "Only the host can choose the zone";
	public const string kGameFullText = "The game is full";
	public const string kCheckConnectionText = "Check your connection";
	public const string kJoinedText = "%s joined";
	public const string kLeftText = "%s left";
	public const string kUnlockedCharacter = "Unlocked %s";
	public const string kSelectToSplit = "Select an item to split";
	public const string kInventoryFullText = "Inventory full";
	public const string kCantDropText = "Can't drop this";
	public const string kCantSellText = "Can't sell this";
	public const string kNeedText = "Need %s";
	public const string kNeedBetterEquipement = "Need better equipment";
	/// <summary>
	/// Three placeholders, %c, %s and %t, each filled separately by the caller.
	/// </summary>
	public const string kDealIap = "Deal: %c for %s, %t hours left";
	public const string kRemoveFriendText = "Remove friend?";
	public const string kYes = "Yes";
	public const string kNo = "No";
	public const string kAddedFriendText = "Friend added";
	/// <summary>
	/// Starts with a space so it reads right after a number.
	/// </summary>
	public const string kDaysRewardText = " days survived";
	public const string kNotEnoughtGems = "Not enough gems";
	public const string kNotEnoughToken = "Not enough tokens";
	public const string kNotEnoughtCoins = "Not enough coins";
	public const string kPortalAllPlayers = "All players must be in town";
	public const string kZoneCostNeed = "Not enough to open this zone";
	public const string kActivateText = "Activate";

	/// <summary>
	/// These labels are plain English concatenation with no translation step, e.g. GemPrice(5)
	/// gives "5 gems".
	/// </summary>
	public static string GemPrice(int gems) { return gems + " gems"; }
	public static string PriceString(int price) { return price + " coins"; }
	public static string TokenString(int tokens) { return tokens + " tokens"; }
	public static string HpStr(int value) { return "HP +" + value; }
	public static string MpStr(int value) { return "MP +" + value; }
	public static string StaminaStr(int value) { return "STA +" + value; }
	public static string AtkStr(int value) { return "ATK +" + value; }
	public static string MAtkStr(int value) { return "MATK +" + value; }
	public static string DefStr(int value) { return "DEF +" + value; }
}
