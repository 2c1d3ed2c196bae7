/*
 * Drives a networked enemy: several tagged coroutines search for nearby players or traps, move
 * toward them, attack them, or wander when no target exists. Trigger enter and exit events fill
 * the player and trap contact lists, and the lookup helpers check the chosen target against those
 * lists. Only the owning client runs the AI loops, and only the master client changes hit points
 * and knocks the enemy back. Every coroutine shares the instance id tag, so KillCo stops them all
 * at once, and HostRestart or Init must restart them after death or pooling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using DG.Tweening;

// This class represents what an enemy is when placed on the terrain or spawned
public class Enemy : Unit
{
	/// <summary>
	/// Identifies the map zone that tracks this enemy; Die uses it to unregister and DropItems uses
	/// it to tag loot.
	/// </summary>
	public int zoneId;

	/// <summary>
	/// The current target, reassigned from FindTarget on every pass of _Alive; GetPlayerController
	/// and GetTrap clear it as a side effect when it is missing.
	/// </summary>
	protected GameObject target;
	protected Transform targetTransform;
	bool started;
	int damage;
	/// <summary>
	/// Fixed buffer for the non-allocating overlap query, so at most 50 colliders are considered
	/// per search.
	/// </summary>
	protected Collider2D[] results = new Collider2D[50];
	/// <summary>
	/// Set to false by _AttackDelayed for a while after each hit.
	/// </summary>
	protected bool canAttack = true;
	/// <summary>
	/// Players currently touching the trigger; only these can be resolved as attackable targets.
	/// </summary>
	protected List<PlayerController> collision = new List<PlayerController>();
	protected List<Trap> trapCollision = new List<Trap>();
	bool canJump = true;
	
	protected bool canMove = true;
	/// <summary>
	/// Sign is read differently by movement code: _Move pushes along Vector2.left times dir, while
	/// _Wander pushes along Vector2.right times dir.
	/// </summary>
	protected float dir = -1;
	
	/// <summary>
	/// Start runs once, so the started flag lets HostRestart skip killing coroutines the first
	/// time.
	/// </summary>
	void Start()
	{
		alive = true;
		DifficultyScale();
		HostRestart();
		started = true;
		canMove = true;

		// Spawned enemies carry their zone id as the first instantiation value and register with
		// that zone.
		if(photonView.instantiationData != null)
		{
			zoneId = (int)photonView.instantiationData[0];
			GameController.instance.map.Zone(zoneId).AddEnemySpawned(this);
		}
	}
	
	/// <summary>
	/// Kills any running tagged coroutines before starting fresh ones, so a restart never leaves
	/// two copies of each loop running.
	/// </summary>
	public override void HostRestart()
	{
		if(started == true)
		{
			KillCo();
		}
		Timing.RunCoroutine(_RefreshCollider(), GetInstanceID().ToString());
		Timing.RunCoroutine(_Alive(), GetInstanceID().ToString());
		Timing.RunCoroutine(_Move(), GetInstanceID().ToString());
		if(unit.canAttack == true)
		{
			Timing.RunCoroutine(_Attack(), GetInstanceID().ToString());
		}
		if(unit.canWander == true)
		{
			Timing.RunCoroutine(_Wander(), GetInstanceID().ToString());
		}
		// Keeps a dead enemy from triggering contacts after a restart.
		collider.enabled = alive;
	}

	/// <summary>
	/// Example: with two players, maxHp 10, survival zone on day 20 gives hp 20 + 40 = 60 and adds
	/// (int)(20 * 0.3) = 6 damage. At day 10 or below there is no bonus.
	/// </summary>
	void DifficultyScale()
	{
		damage = unit.damage;
		if(PhotonNetwork.playerList.Length > 1 )
		{
			hp = unit.maxHp * 2;
		}
		else
		{
			hp = unit.maxHp;
		}
		
		if(GameController.instance.map.InSurvivalZone && (int)GameController.instance.time.day > 10)
		{
			hp += (int)GameController.instance.time.day * 2;
			damage += (int)((int)GameController.instance.time.day * 0.3f);
		}
	}
	
	// Initialize when instantiated
	public override void Init(Vector2 pos)
	{
		myTransform.localPosition = pos;
		sprite.color = Color.white;
		DifficultyScale();
		alive = true;
		canJump = true;
		collider.enabled = true;
		canMove = true;
		collision.Clear();
		trapCollision.Clear();
		if(started == true && photonView.isMine)
		{
			HostRestart();
		}
	}

	/// <summary>
	/// Integer Random.Range excludes the upper bound, so rng falls between -defense and defense -
	/// 1. Negative rolls leave damage unchanged, and defense 0 always rolls 0. Example: damage 3,
	/// rng 4 gives -1, raised to 1.
	/// </summary>
	int CalculateDamage(int damage)
	{
		int rng = Random.Range(-unit.defense, unit.defense);
		if(rng > 0)
		{
			damage -= rng;
			if(damage <= 0)
			{
				damage = 1;
			}
		}
		return damage;
	}

	/// <summary>
	/// Returns true while the enemy survives and false once it is dead or already dying. Effects
	/// play on every client, but hp only drops on the master client.
	/// </summary>
	public override bool TakeDamage(int damage, float knockbackMultiplier)
	{
		if(alive == false)
		{
			return false;
		}
		
		damage = CalculateDamage(damage);
		Timing.RunCoroutine(_AttackDelayed());
		
		DamageText(damage);
		HitSound();
		Flash();
		
		if(PhotonNetwork.isMasterClient)
		{
			if(knockbackMultiplier != 0)
			{
				KnockBackOnHit(knockbackMultiplier);
			}
			hp -= damage;
		}

		if(PhotonNetwork.offlineMode == false)
		{
			// Other clients replay the effects, and a master receiving this applies the hp loss.
			photonView.RPC ("RpcTakeDamage", PhotonTargets.Others, damage, knockbackMultiplier);
		}

		if(hp <= 0)
		{
			//Because of hit collider coming in twice on certain items we need to make sure no one gets hit twice
			if(PhotonNetwork.offlineMode == true)
			{
				Die();	
			}
			else if(PhotonNetwork.isMasterClient)
			{
				Die();	
				photonView.RPC ("Die", PhotonTargets.Others, null);
			}
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Receives a hit dealt on another client; it mirrors TakeDamage without forwarding again.
	/// </summary>
	[PunRPC]
	protected void RpcTakeDamage(int damage, float knockbackMultiplier)
	{
		Timing.RunCoroutine(_AttackDelayed());
		
		DamageText(damage);
		HitSound();
		Flash();
		if(PhotonNetwork.isMasterClient)
		{
			if(knockbackMultiplier != 0)
			{
				KnockBackOnHit(knockbackMultiplier);
			}
			hp -= damage;
		}
		
		if(hp <= 0)
		{
			if(PhotonNetwork.offlineMode == true)
			{
				Die();	
			}
			//Because of hit collider coming in twice on certain items we need to make sure no one gets hit twice
			else if(PhotonNetwork.isMasterClient)
			{
				Die();	
				photonView.RPC ("Die", PhotonTargets.Others, null);
			}
		}
	}
	
	/// <summary>
	/// Pushes away from the target: the left force is used when the target lies to the right. The
	/// multiplier scales only the horizontal part.
	/// </summary>
	protected void KnockBackOnHit(float multiplier)
	{
		if(unit.knockBackOnHit == true && targetTransform != null)
		{
			Vector2 force = unit.knockBackForce_Right;
			if(myTransform.position.x < targetTransform.position.x)
			{
				force = unit.knockBackForce_Left;
			}
			force.x *= multiplier;
			rigid.AddForce(force);
		}
	}

	/// <summary>
	/// Keeps the current target unless another collider is strictly closer. With no valid target,
	/// the starting distance is 100, so the nearest hit wins. The animator is switched off while
	/// nothing is in sight.
	/// </summary>
	protected virtual GameObject FindTarget()
	{
		int results_length = Physics2D.OverlapCircleNonAlloc (myTransform.position, unit.sightRange, results, unit.seekingLayer);
			
		if(results_length > 0)
		{
			if(anim.enabled == false)
			{
				anim.enabled = true;
			}

			if(target != null)
			{
				if(target.layer == Definitions.kPlayerLayer)
				{
					PlayerController pc = GetPlayerController(target);
					if(pc == null || pc.dead == true)
					{
						target = null;
						targetTransform = null;
					}
				}
				else if(target.layer == Definitions.kBlockTrap)
				{
					Trap trap = GetTrap(target);
					if(trap == null)
					{
						target = null;
						targetTransform = null;
					}
				}
			}
			
			// Clearing an invalid target above makes this fall back to 100.
			float distance = (targetTransform != null) ? Vector2.Distance (myTransform.position, targetTransform.position) : 100;
			
			for (int i = 0; i < results_length; i++)
			{
				if (results [i] != null)
				{
					float dist = Vector2.Distance (myTransform.position, results [i].transform.position);
					
					if (dist < distance)
					{
						distance = dist;
						targetTransform = results [i].transform;
					}
				}
			}
			return targetTransform.gameObject;
		}
		else if (anim.enabled == true)
		{
			anim.enabled = false;
		}
		// Nothing in range: drop the target and rebuild the contact lists.
		target = null;
		targetTransform = null;
		try
		{
			Timing.RunCoroutine(_RefreshCollider(), GetInstanceID().ToString());
		}
		catch(System.NullReferenceException)
		{}
		
		return null;
	}

	//Multiple players would overlap many times causing the results array to fill up
	//Over time the colliders are cleaned up if the unit gets hit
	//But if they aren't hit refresh collider and disable/enable is basically calling OnExitTriggerColls for each player
	protected IEnumerator<float> _RefreshCollider()
	{
		// Lists are emptied first; re-enabling the collider lets current overlaps enter again and
		// refill them.
		collision.Clear();
		trapCollision.Clear();
		if(collider != null)
		{
			collider.enabled = false;
			yield return 0;
			collider.enabled = true;
		}
		else
		{
			yield return 0;
		}
	}

	protected virtual IEnumerator<float> _Attack()
	{
		// Each loop ends when the enemy dies or play stops, and only a restart starts it again.
		// Non-owners just poll every 5 seconds.
		while (alive == true && GameController.instance.Playing == true)
		{
			if(photonView.isMine)
			{
				if (canAttack == true && target != null)
				{
					PlayerController targ = GetPlayerController(target);
					if(targ != null && targ.dead == false)
					{
						anim.SetTrigger(Definitions.anim_Attack);//play attack anim
						bool special = false;
						if(unit.specialSkill != StatusType.None)
						{
							//small chance to affect a player
							if(Random.Range(0,100) <= 5)
							{
								special = true;
							}
						}
						if (PhotonNetwork.offlineMode == true)
						{
							// Offline there is no network id, and -1 makes RpcAttack use the local
							// target instead.
							RpcAttack(-1, special);
						}
						else
						{
							// Applies the attack locally and on every other client with the same
							// target id and special roll.
							RpcAttack(targ.NetID, special);
							photonView.RPC ("RpcAttack", PhotonTargets.Others, targ.NetID, special);						
						}				
						yield return Timing.WaitForSeconds(unit.attackSpeed);//wait for next attack
					}
					else if(targ == null && target != null)
					{
						Trap trapTarg = GetTrap(target);
						if(trapTarg != null)
						{
							anim.SetTrigger(Definitions.anim_Attack);//play attack anim
							trapTarg.TakeHit(Damage);
							//a strong enough enemy will destroy a trap
							if(trapTarg.itemAsset.trapDmg > 0)
							{
								// The trap's damage value strikes back at the enemy, with the
								// trap's knockback.
								TakeDamage(trapTarg.itemAsset.trapDmg, trapTarg.itemAsset.knockbackMultiplier);
							}
							yield return Timing.WaitForSeconds(unit.attackSpeed);//wait for next attack
						}
						else
						{
							if(CanJumpFromNoAttack == true)
							{
								Jump ();	
							}
							yield return Timing.WaitForSeconds(0.05f);
						}
					}
					else
					{
						yield return Timing.WaitForSeconds (0.05f);
					}
				}
				else
				{
					yield return Timing.WaitForSeconds (0.05f);
				}
			}
			else
			{
				yield return Timing.WaitForSeconds(5);	
			}
		}

		yield return 0;
	}
	
	protected int Damage
	{
		get {return damage;}
	}

	/// <summary>
	/// A true result from TakeDamage drops the target, so a new one is chosen on the next search.
	/// </summary>
	[PunRPC]
	protected virtual void RpcAttack(int id, bool special)
	{
		if(id == -1)
		{
			PlayerController pc = GetPlayerController(target);
			if(special == true)
			{
				pc.AddStatus(unit.specialSkill);
			}
			if(pc.TakeDamage(Damage))
			{
				target = null;
				targetTransform = null;
				collision.Remove(pc);
				pc = null;
			}
		}
		else
		{
			PlayerController pc = GameController.instance.networkManager.FindPlayer(id);
			if(pc != null)
			{
				if(special == true)
				{
					pc.AddStatus(unit.specialSkill);
				}
				if(pc.dead == true || pc.TakeDamage(Damage))
				{
					target = null;
					targetTransform = null;
				}
			}
		}
	}

	/// <summary>
	/// False without a target transform, which GetTrap clears when the target went inactive.
	/// </summary>
	bool CanJumpFromNoAttack
	{
		get
		{
			if(unit.canJump == true && canJump == true && targetTransform != null && Vector2.Distance (myTransform.position, targetTransform.position) <= unit.jumpDistanceCheck)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Unlike the no-attack check, this needs the target more than 1 unit above. It reads
	/// targetTransform directly.
	/// </summary>
	bool CanJump
	{
		get
		{
			if(unit.canJump == true && canJump == true)
			{
				if(targetTransform.position.y > myTransform.position.y + 1 && Vector2.Distance (myTransform.position, targetTransform.position) <= unit.jumpDistanceCheck)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// canJump stays false until _JumpDelay has waited jumpDelay seconds.
	/// </summary>
	public void Jump() //jump to attack and reach player
	{
		if(alive == true)
		{
			rigid.AddForce(unit.jumpForce);
			canJump = false;
			Timing.RunCoroutine(_JumpDelay(), GetInstanceID().ToString());		
		}
	}
	
	protected virtual IEnumerator<float> _JumpDelay()
	{
		yield return Timing.WaitForSeconds(unit.jumpDelay);
		canJump = true;
	}
	
	/// <summary>
	/// The wait comes before each search, so the first search happens recheckTarget seconds after a
	/// restart.
	/// </summary>
	protected virtual IEnumerator<float> _Alive()
	{
		while (alive == true && GameController.instance.Playing == true)
		{
			if(photonView.isMine)
			{
				yield return Timing.WaitForSeconds(unit.recheckTarget);//this limits the number of times per second this is done, also re-acquires target
				target = FindTarget();
			}
			else
			{
				yield return Timing.WaitForSeconds(5);		
			}
		}
		yield return 0;

	}
	
	protected virtual IEnumerator<float> _Wander()
	{
		// Starts above the threshold so the first pass picks a direction at once.
		float dirChange = 5.0f;
		
		while (alive == true && GameController.instance.Playing == true)
		{
			if(photonView.isMine)
			{
				//if no target wander this is mainly for slimes
				if(target == null)
				{
					if(anim.GetBool(Definitions.anim_Move) == false)
					{
						anim.SetBool(Definitions.anim_Move, true);
					}
					// Grows by the frame delta once per 0.1 second pass; a new random direction is
					// chosen after the sum passes 2.
					dirChange += Time.deltaTime;
					if(dirChange > 2)
					{
						dirChange = 0;
						//pick the next wander direction
						if(Random.Range(0,2) == 0)
						{ 
							dir = 1;
							// Direction 1 on the animator means facing right, matching dir 1 with
							// Vector2.right here.
							anim.SetFloat(Definitions.anim_Direction, 1.0f);		
						}
						else
						{
							dir = -1;
							anim.SetFloat(Definitions.anim_Direction, 0.0f);
						}
					}
					// Ground units are only pushed while their vertical velocity is exactly zero;
					// flying units always are. Speed is capped at 3.
					if(rigid.velocity.y == 0 || unit.air == true)
					{
						rigid.AddForce(Vector2.right * unit.moveSpeed * dir);
						rigid.velocity = Vector2.ClampMagnitude (rigid.velocity, 3);
					}
					yield return Timing.WaitForSeconds (0.1f);
				}
				else
				{
					yield return Timing.WaitForSeconds(2);
				}
			}
			else
			{
				yield return Timing.WaitForSeconds(5);		
			}
		}

		yield return 0;
	}

	/// <summary>
	/// Each hit pauses attacks; overlapping hits each re-enable attacking when their own wait ends.
	/// </summary>
	protected IEnumerator<float> _AttackDelayed()
	{
		canAttack = false;
		yield return Timing.WaitForSeconds(unit.attackDelayOnHit);
		canAttack = true;
	}

	protected void SetDirection()
	{
		// A target to the left gives dir 1, which _Move turns into a push along Vector2.left.
		if(myTransform.position.x > targetTransform.position.x)
		{
			dir = 1;
			anim.SetFloat(Definitions.anim_Direction, 0.0f);//looking left
		}
		else 
		{
			dir = -1;
			anim.SetFloat(Definitions.anim_Direction, 1.0f);//looking right
		}
	}

	/// <summary>
	/// Unit vector from the enemy to the target, used by flying units to chase in both axes.
	/// </summary>
	protected Vector2 DirVector
	{
		get {return (targetTransform.position - myTransform.position).normalized;}
	}

	protected virtual IEnumerator<float> _Move()
	{
		while (alive == true && GameController.instance.Playing == true)
		{
			if(photonView.isMine)
			{
				yield return Timing.WaitForSeconds(0.1f);//this limits the number of times per second this is done
				//doing certain actions based on the unit type here can be run as well
				if(target != null && target.activeInHierarchy == true && canMove == true)
				{	
					if(anim.GetBool(Definitions.anim_Move) == false)
					{
						anim.SetBool(Definitions.anim_Move, true);
					}
					SetDirection();
					//ignores gravity can attack players by moving directly towards them
					if(unit.air == true)
					{
						rigid.AddForce(DirVector * unit.moveSpeed);
					}
					else
					{
						rigid.AddForce(Vector2.left * unit.moveSpeed * dir);
						if(CanJump == true)
						{
							// Waits one frame after the sideways push before jumping.
							yield return 0;
							Jump ();	
						}
					}
					rigid.velocity = Vector2.ClampMagnitude (rigid.velocity, unit.maxVelocity);
					
				}

			}
			else
			{
				yield return Timing.WaitForSeconds(5f);		
			}

		}
		
		yield return 0;

	}

	/// <summary>
	/// Can run locally and through an RPC, so the alive check keeps drops to the first call. Drops
	/// happen on the master, or on every client when drops are local only.
	/// </summary>
	[PunRPC]
	protected void Die()
	{	
		GameController.instance.map.Zone(zoneId).RemoveEnemy(this);
		collider.enabled = false;
		//only drop items the first time the unit dies
		if(alive == true)
		{
			if(unit.localDropOnly == true || PhotonNetwork.isMasterClient == true)
			{
				DropItems();
			}
		}
		alive = false;
		DeathSound();
		rigid.velocity = Vector3.zero;
		GameObject deathParticle = FastPoolManager.GetPool((int)unit.deathId, null).FastInstantiate(null);
		deathParticle.transform.position = myTransform.position;
		//keep unit around for a moment so the camera stays around and loop can play fully
		sprite.DOFade (0, 0.5f).OnComplete(DoRemove);
	}

	/// <summary>
	/// Offline the enemy is removed locally. Online only the master destroys the networked object;
	/// other clients wait for that destroy.
	/// </summary>
	void DoRemove()
	{
		if(PhotonNetwork.offlineMode == true)
		{
			Remove();	
		}
		else if(PhotonNetwork.isMasterClient == true)
		{
			PhotonNetwork.Destroy(this.gameObject);
		}
	}
	
	void DropItems()
	{
		//To be dropped on all kills automatically, Stick / Dirt / Seed
		if(unit.alwaysDrop != null)
		{
			GameController.instance.dropManager.DropItem(myTransform.position, 0, 0, unit.alwaysDrop, unit.alwaysDrop.Quantity, zoneId, unit.localDropOnly);
		}
		
		// An empty drop list skips the loot table, but the always-drop item is still dropped.
		if(unit.drops.Length <= 0)
		{
			return;
		}
		
		//random loot drops for each individual instance
		unit.lootTable.rdsCount = Random.Range(unit.minLoot, unit.maxLoot + 1);
		var enumerator = unit.lootTable.rdsResult.GetEnumerator();
	
		while(enumerator.MoveNext())
		{
			var res = enumerator.Current as RDSItem;

			if(res.ItemAsset.prefab != null)
			{
				// Each item gets a random sideways push of -150 to 149 and an upward push of 200
				// to 249.
				GameController.instance.dropManager.DropItem(myTransform.position, 
				                                Random.Range(-150, 150), Random.Range(200, 250), 
				                                             res.ItemAsset,
				                                             res.ItemAsset.Quantity, 
				                                             zoneId, unit.localDropOnly);
			}
		}
	}

	/// <summary>
	/// Resolves a target only if it is a player in trigger contact; a null argument also clears the
	/// stored target.
	/// </summary>
	protected PlayerController GetPlayerController(GameObject targ)
	{
		if(targ == null)
		{
			target = null;
			targetTransform = null;
			return null;
		}
		
		for(int i = 0; i < collision.Count; i++)
		{
			if(collision[i] != null && targ == collision[i].gameObject)
			{
				return collision[i];	
			}
		}
		return null;
	}

	protected Trap GetTrap(GameObject targ)
	{
		// Inactive objects count as gone, which clears the stored target and blocks the jump check
		// that needs targetTransform.
		if(targ == null || targ.activeInHierarchy == false)
		{
			target = null;
			targetTransform = null;
			return null;
		}
		
		for(int i = 0; i < trapCollision.Count; i++)
		{
			if(trapCollision[i] != null && targ == trapCollision[i].gameObject)
			{
				return trapCollision[i];	
			}
		}
		return null;
	}

	/// <summary>
	/// Contains checks keep each player or trap listed once, even when triggers fire twice.
	/// </summary>
	void TryAddTarget(GameObject col)
	{
		if(col.layer == Definitions.kPlayerLayer)
		{
			PlayerController pc = col.GetComponent<PlayerController>();
			if(collision.Contains(pc) == false)
			{
				collision.Add(pc);
			}
			pc = null;
		}
		else if(col.layer == Definitions.kBlockTrap)
		{
			Trap trap = col.GetComponent<Trap>();
			
			if(trapCollision.Contains(trap) == false)
			{
				trapCollision.Add(trap);
			}
			trap = null;
		}
	}
	
	void TryRemoveTarget(GameObject col)
	{
		if(col.layer == Definitions.kPlayerLayer)
		{
			collision.Remove(col.GetComponent<PlayerController>());
		}
		else if(col.gameObject.layer == Definitions.kBlockTrap)
		{
			trapCollision.Remove (col.GetComponent<Trap>());
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		TryAddTarget(col.gameObject);
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		TryRemoveTarget(col.gameObject);
	}

	/// <summary>
	/// Stops AI loops and tweens when pooled or destroyed. DOKill(false) kills without completing,
	/// so the fade's DoRemove does not fire.
	/// </summary>
	void OnDisable()
	{
		KillCo();
		sprite.DOKill(false);
	}

	/// <summary>
	/// Stops every coroutine started with this instance's id tag.
	/// </summary>
	public override void KillCo()
	{
		Timing.KillCoroutines(GetInstanceID().ToString());	
	}
}

// Used to save enemies to file
public struct EnemySave
{
	public Vector3 position;
	public int unitId;
	
	public EnemySave(Vector3 pos, int id)
	{
		position = pos;
		unitId = id;
	}
}
