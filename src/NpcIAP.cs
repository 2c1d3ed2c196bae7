/*
 * Talking opens or closes the in-app purchase panel instead of a conversation.
 */
using UnityEngine;

public class NpcIAP : Npc 
{
	public override void Talk()
	{
		GameController.instance.hud.ToggleIAP();
	}
}
