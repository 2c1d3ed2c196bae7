/*
 * Static wrappers that send Unity Analytics custom events, each with a small parameter dictionary.
 * Every method returns at once while logging is false. The click, token buy, coin buy, gem use,
 * fail, success and purchase events check GameController.fingHacker. When that flag is set, they
 * send under the same name prefixed with "HACK_", so those sessions are counted separately. The
 * remaining events are sent unchanged either way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class MyAnalytics : MonoBehaviour {
	/// <summary>
	/// Public and static, so any code can switch off all events at once.
	/// </summary>
	public static bool logging = true;

    /// <summary>
    /// The event name and its single key are both type: LogClick("Shop") sends event "Click" with
    /// {"Click": "Shop"}, or "HACK_Click" when flagged.
    /// </summary>
    public static void LogClick(string click, string type = "Click") {
		if (!logging) return;
		if (GameController.fingHacker) {
			Analytics.CustomEvent("HACK_" + type, new Dictionary<string, object> {
				{ type, click }
			});
			return;
		}
		Analytics.CustomEvent(type, new Dictionary<string, object> {
				{ type, click }
			});
    }

	public static void LogTokenBuy(string item) {
		if (!logging) return;
		if (GameController.fingHacker) {
			Analytics.CustomEvent("HACK_TokenBuy", new Dictionary<string, object> {
				{ "Item", item }
			});
			return;
		}
		Analytics.CustomEvent("TokenBuy", new Dictionary<string, object> {
				{ "Item", item }
			});
	}

	public static void LogCoinBuy(string item) {
		if (!logging) return;
		if (GameController.fingHacker) {
			Analytics.CustomEvent("HACK_CoinBuy", new Dictionary<string, object> {
				{ "Item", item }
			});
			return;
		}
		Analytics.CustomEvent("CoinBuy", new Dictionary<string, object> {
				{ "Item", item }
			});
	}

	/// <summary>
	/// Sends the remaining gem count together with the item, so the balance after each spend is
	/// recorded.
	/// </summary>
	public static void LogGemExchange(string item, int gemsLeft) {
		if (!logging) return;
		if (GameController.fingHacker) {
			Analytics.CustomEvent("HACK_GemUse", new Dictionary<string, object> {
				{ "GemsLeft", gemsLeft },
				{ "Item", item }
			});
			return;
		}
		Analytics.CustomEvent("GemUse", new Dictionary<string, object> {
				{ "GemsLeft", gemsLeft },
				{ "Item", item }
			});
    }

	/// <summary>
	/// No fingHacker check here, so flagged sessions report under the plain name.
	/// </summary>
	public static void LogEquip(string equipment) {
		if (!logging) return;
		Analytics.CustomEvent("Equip", new Dictionary<string, object> {
				{ "Equip", equipment }
			});
    }
	
	public static void LogUpgrade(string type, string id) {
		if (!logging) return;
		// Id repeats the type as a prefix: type "weapon" and id "3" give "weapon_3".
		Analytics.CustomEvent("Upgrade", new Dictionary<string, object> {
				{ "Type", type },
				{ "Id", type + "_" + id }
			});
    }

	public static void LogSurvivalCraft(string id) {
		if (!logging) return;
		Analytics.CustomEvent("SurvivalCraft", new Dictionary<string, object> {
				{ "SurvivalCraft", id }
			});
    }

	public static void LogCraft(string id) {
		if (!logging) return;
		Analytics.CustomEvent("Craft", new Dictionary<string, object> {
				{ "Craft", id }
			});
    }
	
	public static void LogCombine(string id) {
		if (!logging) return;
		Analytics.CustomEvent("Combine", new Dictionary<string, object> {
				{ "Combine", id }
			});
    }
	
	public static void LogScreen(string screen) {
		if (!logging) return;
		Analytics.CustomEvent("Screen", new Dictionary<string, object> {
				{ "Screen", screen }
			});
    }

    /// <summary>
    /// Works like LogClick, with failType as both the event name and the key.
    /// </summary>
    public static void LogFail(string fail, string failType = "Fail") {
		if (!logging) return;
		if (GameController.fingHacker) {
			Analytics.CustomEvent("HACK_" + failType, new Dictionary<string, object> {
				{ failType, fail }
			});
			return;
		}
		Analytics.CustomEvent(failType, new Dictionary<string, object> {
				{ failType, fail }
			});
    }
	
	public static void LogDead(string level, string killedBy) {
		if (!logging) return;
		// The level is prefixed, so "5" is sent as "lv_5".
		Analytics.CustomEvent("Dead", new Dictionary<string, object> {
				{ "level", "lv_" + level },
				{ "killedBy", killedBy }
			});
	}

	public static void LogAchievementClaim(string value) {
		if (!logging) return;
		Analytics.CustomEvent("AchievementClaim", new Dictionary<string, object> {
				{ "AchievementClaim", value }
			});
	}
	
    /// <summary>
    /// LanguageController calls this at startup with "StartLang_" plus the chosen language code.
    /// </summary>
    public static void LogSuccess(string success) {
		if (!logging) return;
		if (GameController.fingHacker) {
			Analytics.CustomEvent("HACK_Success", new Dictionary<string, object> {
				{ "Success", success }
			});
			return;
		}
		Analytics.CustomEvent("Success", new Dictionary<string, object> {
				{ "Success", success }
			});
    }

    public static void LogFBPID(string postId) {
		if (!logging) return;
		Analytics.CustomEvent("FBPostID", new Dictionary<string, object> {
				{ "PostID", postId }
			});
    }

	/// <summary>
	/// Price is passed and sent as an unparsed string, and the four fields go out the same way
	/// under "Purchase" or "HACK_Purchase".
	/// </summary>
	public static void LogTransaction(string currency, string price, string title, string platform) {
		if (!logging) return;
		if (GameController.fingHacker) {
			Analytics.CustomEvent("HACK_Purchase", new Dictionary<string, object> {
				{ "Currency", currency },
				{ "Price", price },
				{ "Title", title },
				{ "Platform", platform }
			});
			return;
		}
		Analytics.CustomEvent("Purchase", new Dictionary<string, object> {
				{ "Currency", currency },
				{ "Price", price },
				{ "Title", title },
				{ "Platform", platform }
			});
	}
	
}
