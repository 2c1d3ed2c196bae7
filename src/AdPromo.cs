using UnityEngine;

/// <summary>
/// Places the ad chest at one of its spots when a game starts, and again some time after it has
/// been opened.
/// </summary>
public class AdPromo : MonoBehaviour
{
	public AdChest adChest;
	public Transform[] spots;
	/// <summary>
	/// Seconds between the opened chest going away and the next one.
	/// </summary>
	public float delay;

	/// <summary>
	/// The chest gives its loot 0.5 s after opening and saves 5 s after that, so it stays until then.
	/// </summary>
	const float kLootTime = 6f;

	bool playing;

	void Update()
	{
		if (GameController.instance.Playing != playing)
		{
			playing = GameController.instance.Playing;
			if (playing)
			{
				Place();
			}
		}
	}

	void Place()
	{
		if (!GameController.instance.Playing)
		{
			return;
		}
		adChest.gameObject.SetActive(true);
		adChest.Init(spots[Random.Range(0, spots.Length)].position);
	}

	public void AdChestOpened()
	{
		Invoke("HideChest", kLootTime);
	}

	void HideChest()
	{
		adChest.gameObject.SetActive(false);
		Invoke("Place", delay);
	}
}
