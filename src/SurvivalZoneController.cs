using UnityEngine;

/// <summary>
/// A survival zone: its day count is saved when the player leaves the game from inside, so the
/// ready screen can offer to continue it.
/// </summary>
public class SurvivalZoneController : Zone
{
	string SavePath
	{
		get { return Definitions.m_CharacterSavePath + "&tag=survival" + zoneAsset.zoneId + "_pSlot" + GameController.instance.playerSlot; }
	}

	public bool HasSave()
	{
		return ES2.Exists(SavePath);
	}

	protected override float StartDay()
	{
		return HasSave() ? ES2.Load<float>(SavePath) : 1;
	}

	public override void Save()
	{
		ES2.Save(GameController.instance.time.day, SavePath);
	}

	public void DeleteSurvivalSave()
	{
		if (HasSave())
		{
			ES2.Delete(SavePath);
		}
	}
}
