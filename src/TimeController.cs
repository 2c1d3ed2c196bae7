using UnityEngine;

/// <summary>
/// Days pass while the player is in a zone; each zone visit starts on the zone's day (1, or a
/// continued survival zone's saved day), shown as daylight until the first frame sets day or night.
/// </summary>
public class TimeController : MonoBehaviour
{
	public float day;
	public bool dayTime = true;
	// Seconds of game time in one day.
	public float dayLength = 60f;

	bool running;

	public void EnterZone(float startDay)
	{
		running = true;
		day = startDay;
		dayTime = true;
		UpdateClock();
	}

	public void LeaveZone()
	{
		running = false;
	}

	void Update()
	{
		if (!running || !GameController.instance.Playing)
		{
			return;
		}
		int before = (int)day;
		bool wasDay = dayTime;
		day += Time.deltaTime / dayLength;
		// The first half of each day is daylight.
		dayTime = day - Mathf.Floor(day) < 0.5f;
		if (dayTime != wasDay)
		{
			if (dayTime)
			{
				GameController.instance.sound.PlayDayMusic();
			}
			else
			{
				GameController.instance.sound.PlayNightMusic();
			}
		}
		if ((int)day != before || dayTime != wasDay)
		{
			UpdateClock();
		}
	}

	void UpdateClock()
	{
		GameController.instance.hud.clock.SetDay((int)day, dayTime);
	}
}
