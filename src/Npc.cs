/*
 * Base for characters that talk rather than fight: each field sets name, facing, dialog animation
 * and an optional quest chain, and derived classes override Talk, Trade and Gifted. HasQuest opens
 * a quest conversation when one is ready.
 */
using UnityEngine;

public class Npc : Unit 
{	
	[Header("Conversation Anim")] 	
	public AnimatorOverrideController dialogAnim;
	
	[Header("Npc Settings")]
	public string npcName;
	public float direction;
	public QuestAsset quests;
	public string[] errorDialog;

	protected override void Setup()
	{
		// Faces the character from the direction set on the object.
		anim.SetFloat("Direction", direction);
	}

	public virtual void Talk()
	{}
	
	public virtual void Trade()
	{
		
	}

	public virtual void Gifted()
	{
		
	}

	/// <summary>
	/// True means a conversation was opened: completion dialogs if the quest is done, otherwise the
	/// opening dialogs. Each passes the matching quest callback.
	/// </summary>
	public bool HasQuest()
	{
		if(quests != null)
		{
			QuestAsset quest = quests.TriggerQuest();
			if(quest != null)
			{
				if(quest.CheckComplete())
				{
					GameController.instance.hud.conversation.Show (dialogAnim, GameController.instance.lang.Translate(npcName), quest.completeDialogs, quest.CompleteQuest);
				}
				else
				{
					GameController.instance.hud.conversation.Show (dialogAnim, GameController.instance.lang.Translate(npcName), quest.dialogs, quest.BeginQuest);
				}
				return true;
			}
		}
		
		return false;
	}
}
