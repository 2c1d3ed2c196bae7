/*
 * Holds the data for one kind of enemy: hit points and combat numbers, how it seeks, moves, jumps
 * and is knocked back, its death effect and its drops. Scene's Unit helper fills in defaults, and
 * Unit.Init reads maxHp.
 */
using UnityEngine;

/// <summary>
/// Stats and behaviour switches of one kind of enemy.
/// </summary>
public class UnitAsset : ScriptableObject
{
	public int maxHp;
	public int damage;
	public int defense;
	public float moveSpeed;
	public float maxVelocity;
	public float sightRange;
	/// <summary>
	/// A layer bit mask. Scene's Unit helper sets one bit for the player layer and one for the
	/// block trap layer.
	/// </summary>
	public int seekingLayer;
	public float recheckTarget;
	public bool canAttack;
	public float attackSpeed;
	public float attackDelayOnHit;
	public StatusType specialSkill;
	public bool canWander;
	public bool air;
	public bool canJump;
	public Vector2 jumpForce;
	public float jumpDelay;
	public float jumpDistanceCheck;
	public bool knockBackOnHit;
	public Vector2 knockBackForce_Left;
	public Vector2 knockBackForce_Right;
	public DeathEffect deathId;
	public bool localDropOnly;
	public ItemAsset alwaysDrop;
	public RDSItem[] drops = new RDSItem[0];
	public int minLoot;
	public int maxLoot;
	public rds.RDSTable lootTable;
}
