/*
 * Base HP, MP, stamina and body sprite of one race, read when the local avatar initializes.
 */
using UnityEngine;

public class CharacterRaceAsset : ScriptableObject
{
	public int baseHP;
	public int baseMP;
	public int baseStamina;
	public Sprite sprite;
}
