/*
 * Runs a moving level hazard that hurts players on contact. A looping coroutine waits a random
 * time, then punches the object downward by a random offset, taking longer for deeper drops.
 * Damage is applied only by the client whose own player touched the trap. The coroutine is
 * restarted on re-enable and killed on Remove, so the trap can be pooled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using DG.Tweening;

public class LevelTraps : MonoBehaviour
{
	public LevelTrapAsset asset;
	Transform myTransform;
	public int networkId;
	Vector3 to;
	float duration;
	float loopWait;
	bool started;
	
	void Awake()
	{
		// The instance id also tags the coroutine, so Remove can stop it.
		networkId = GetInstanceID();
		myTransform = transform;
		to = new Vector2(0, Random.Range(-5, -11));
		// Deeper punches last longer: to.y of -10 gives 2.5 + 2 = 4.5 seconds.
		duration = 2.5f + (to.y / -5);
		loopWait = Random.Range(4, 5.5f);
	}

	void Start()
	{
		Timing.RunCoroutine(_RunTrap(), GetInstanceID().ToString());
		started = true;
	}

	/// <summary>
	/// OnEnable runs before Start on the first enable, so the started flag avoids a second loop;
	/// later enables come from pooling.
	/// </summary>
	void OnEnable()
	{
		if(started == true)
		{
			Timing.RunCoroutine(_RunTrap(), GetInstanceID().ToString());
		}
	}

	IEnumerator<float> _RunTrap()
	{
		while(true)
		{
			yield return Timing.WaitForSeconds(loopWait);
			myTransform.DOPunchPosition(to, duration, 1, 0.5f);	
		}
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.layer == Definitions.kPlayerLayer)
		{
			if(PhotonNetwork.offlineMode == true)
			{
				RpcAttack(-1);
			}
			else
			{
				PlayerController pc = col.GetComponent<PlayerController>();
				// Each client only damages its own player, so one contact is never counted on two
				// machines.
				if(pc.PhotonView.isMine)
				{
					RpcAttack(-1);	
				}
			}
		}
	}

	public Vector2 Position
	{
		get {return myTransform.position;}
	}

	[PunRPC]
	protected void RpcAttack(int id)
	{
		if(id == -1)
		{
			GameController.instance.player.TakeDamage(1);
		}
		else
		{
			PlayerController pc = GameController.instance.networkManager.FindPlayer(id);
			if(pc != null)
			{
				pc.TakeDamage(1);
			}
		}
	}

	/// <summary>
	/// Kills the loop before returning the object to its pool.
	/// </summary>
	public void Remove()
	{
		Timing.KillCoroutines(GetInstanceID().ToString());
		FastPoolManager.GetPool(asset.id, asset.prefab, true).FastDestroy(this.gameObject);
	}
}
