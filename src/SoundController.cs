using UnityEngine;

/// <summary>
/// Plays the game's sounds and music. The engine stand-in has no audio device, so it keeps what
/// is playing: the music track and the last sound effect.
/// </summary>
public class SoundController : MonoBehaviour
{
	public string music;
	public Sfx lastSfx;
	public int clicks;

	public void PlaySfx(Sfx sfx)
	{
		lastSfx = sfx;
	}

	public void PlayClick()
	{
		clicks++;
	}

	public void PlaySpinShop()
	{
		music = "spinshop";
	}

	public void PlayTownMusic()
	{
		music = "town";
	}

	public void PlayDayMusic()
	{
		music = "day";
	}

	public void PlayNightMusic()
	{
		music = "night";
	}
}
