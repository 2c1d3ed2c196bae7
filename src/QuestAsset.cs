using UnityEngine;

/// <summary>
/// A quest an NPC gives: bring requiredQuantity of requiredItem for a reward. Its state (0 new,
/// 1 begun, 2 done) is saved per player slot; a done quest hands on to the next one.
/// </summary>
public class QuestAsset : ScriptableObject
{
	public string questId;
	public string[] dialogs;
	public string[] completeDialogs;
	public ItemAsset requiredItem;
	public int requiredQuantity;
	public ItemAsset reward;
	public int rewardQuantity = 1;
	public QuestAsset nextQuest;

	string SavePath
	{
		get { return Definitions.m_CharacterSavePath + "&tag=quest_" + questId + "_pSlot" + GameController.instance.playerSlot; }
	}

	int State
	{
		get { return ES2.Exists(SavePath) ? ES2.Load<int>(SavePath) : 0; }
	}

	/// <summary>
	/// The quest still open in this chain, or null when all are done.
	/// </summary>
	public QuestAsset TriggerQuest()
	{
		if (State == 2)
		{
			return nextQuest == null ? null : nextQuest.TriggerQuest();
		}
		return this;
	}

	public bool CheckComplete()
	{
		return State == 1 && (requiredItem == null || GameController.instance.hud.inventory.HaveItems(requiredItem.id, requiredQuantity));
	}

	public void BeginQuest()
	{
		ES2.Save(1, SavePath);
	}

	public void CompleteQuest()
	{
		if (requiredItem != null)
		{
			GameController.instance.hud.inventory.RemoveItems(requiredItem.id, requiredQuantity);
		}
		if (reward != null)
		{
			GameController.instance.hud.inventory.AddToInventory(reward, rewardQuantity);
		}
		ES2.Save(2, SavePath);
		GameController.instance.Save();
	}
}
