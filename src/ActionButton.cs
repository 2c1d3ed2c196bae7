using UnityEngine;

/// <summary>
/// The HUD's attack button: the local player attacks what is in reach.
/// </summary>
public class ActionButton : MonoBehaviour
{
	/// <summary>
	/// Does nothing in the menu (no player) or while the player is dead.
	/// </summary>
	public void Attack()
	{
		PlayerController player = GameController.instance.player;

		if (player != null && !player.dead)
		{
			player.Attack();
		}
	}
}
