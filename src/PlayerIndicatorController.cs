using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one edge-of-screen indicator per other player in the room, pointing at that player's
/// avatar.
/// </summary>
public class PlayerIndicatorController : MonoBehaviour
{
	public GameObject indicatorPrefab;

	List<PlayerIndicator> indicators = new List<PlayerIndicator>();

	/// <summary>
	/// On entering a started game: indicators left from an earlier room are dropped first.
	/// </summary>
	public void Joined()
	{
		for (int i = 0; i < indicators.Count; i++)
		{
			if (indicators[i] != null)
			{
				Destroy(indicators[i].gameObject);
			}
		}

		indicators.Clear();

		PhotonPlayer[] others = PhotonNetwork.otherPlayers;

		for (int i = 0; i < others.Length; i++)
		{
			Add(others[i]);
		}
	}

	/// <summary>
	/// A player without an avatar yet gets no indicator. An older indicator of the same player is
	/// replaced.
	/// </summary>
	public void Add(PhotonPlayer player)
	{
		PlayerController avatar = player.TagObject as PlayerController;

		if (avatar == null)
		{
			return;
		}

		Remove(player);

		GameObject indicatorObject = Instantiate(indicatorPrefab) as GameObject;
		indicatorObject.transform.SetParent(transform, false);
		indicatorObject.SetActive(true);

		PlayerIndicator indicator = indicatorObject.GetComponent<PlayerIndicator>();
		indicator.target = avatar.transform;
		indicator.player = GameController.instance.player;
		indicator.photonPlayer = player;
		indicators.Add(indicator);
	}

	public void Remove(PhotonPlayer player)
	{
		for (int i = indicators.Count - 1; i >= 0; i--)
		{
			if (indicators[i] == null || indicators[i].photonPlayer.ID == player.ID)
			{
				if (indicators[i] != null)
				{
					Destroy(indicators[i].gameObject);
				}

				indicators.RemoveAt(i);
			}
		}
	}
}
