/*
 * A pooled projectile that flies 20 units to one side and damages the first valid target it
 * touches. Shoot places it, picks the side from the sign of direction and starts a lifetime
 * coroutine tagged with the instance ID. Update eases the object toward its destination. A hit or
 * the end of the lifetime calls Remove, which stops that coroutine and returns the object to its
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using ExitGames.Client.Photon;

public class Ammo : MonoBehaviour
{
	public ItemAsset ammo;
	public GameObject leftChild;
	public GameObject rightChild;
	
	private Transform myTransform;
	private BoxCollider2D collider;
	private SpriteRenderer sprite;
	private bool running = true;
	private Rigidbody2D rigid;
	private int direction;
	private PhotonView photonView;
	private bool left;
	private bool started;
	private Vector2 destination;
	private int extraDmg;
	private bool enemyMissile;

	void Awake()
	{
		myTransform = transform;
		photonView = GetComponent<PhotonView> ();
		collider = GetComponent<BoxCollider2D> ();
		sprite = myTransform.GetChild (0).GetComponent<SpriteRenderer> ();
		sprite.sprite = ammo.sprite;

		enemyMissile = gameObject.layer == Definitions.kEnemyMissile;
	}

	void Start()
	{
		if (direction > 0) {
			sprite.flipX = false;
		} else {
			sprite.flipX = true;
		}
	}

	void Update()
	{
		if (started) {
			// Each frame closes the fraction deltaTime*ammoSpeed of the remaining gap, so the
			// projectile slows as it nears the destination.
			myTransform.position = Vector2.Lerp (myTransform.position, destination, Time.deltaTime * ammo.ammoSpeed);
		}
	}

	public void Shoot(int direction, Vector3 from, int extraDmg)
	{
		if (leftChild != null) {
			leftChild.SetActive (false);
			rightChild.SetActive (false);
		}
		this.extraDmg = extraDmg;
		from.y += ammo.yBuffer;
		collider.enabled = true;
		myTransform.position = from;
		this.direction = direction;
		// The destination is set before the 1-unit nudge below. For example, firing right from x=5
		// starts the shot at 6 and aims it at 25.
		destination = myTransform.position;

		GameController.instance.sound.PlaySfx (ammo.swingSound);

		if (direction > 0) {
			left = false;
			sprite.flipX = false;
			destination.x += 20;
			from.x++;
			myTransform.position = from;
		}
		else
		{
			left = true;
			sprite.flipX = true;
			destination.x -= 20;
			from.x--;
			myTransform.position = from;
		}

		started = true;

		running = true;
		// Remove uses the same instance-ID tag to kill this coroutine, so a hit also cancels the
		// lifetime timer.
		Timing.RunCoroutine(_BulletLife(), GetInstanceID().ToString());
	}

	IEnumerator<float> _BulletLife()
	{
		while (running) {
			if (leftChild != null) {
				// A left shot waits 0.2s and a right shot waits 0.4s, then the child on the
				// opposite side is shown.
				yield return Timing.WaitForSeconds (left ? 0.2f : 0.4f);
				leftChild.SetActive (!left);
				rightChild.SetActive (left);
			}
		
			yield return Timing.WaitForSeconds (ammo.lifeTime);
			// The loop runs only once, because running is cleared after the first lifetime wait.
			running = false;
		}
		Remove ();
	}

	void PlayerTakeDamage(Collider2D other)
	{
		// The collider is disabled first so no second trigger can land before the object is
		// pooled.
		collider.enabled = false;
		PlayerController player = other.GetComponent<PlayerController>();
		if (PhotonNetwork.offlineMode) {
			player.TakeDamage (ammo.Damage);
		}
		else 
		if (player.PhotonView.isMine)
			player.TakeDamage (ammo.Damage);
		Remove ();
	}

	void TrapTakeDamage(Collider2D other)
	{
		collider.enabled = false;
		Trap trap = other.GetComponent<Trap> ();
		if (trap != null) {
			trap.TakeHit (ammo.Damage);
		}
		Remove ();
	}

	void EnemyTakeDamage(Collider2D other)
	{
		collider.enabled = false;
		if (PhotonNetwork.offlineMode) {
			other.GetComponent<Unit> ().TakeDamage (ammo.Damage + extraDmg, ammo.knockbackMultiplier);
		} else if (photonView.isMine) {
			other.GetComponent<Unit> ().TakeDamage (ammo.Damage + extraDmg, ammo.knockbackMultiplier);
		}
		Remove ();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (enemyMissile) {
			if (other.gameObject.layer == Definitions.kPlayerLayer) {
				PlayerTakeDamage(other);
			} else if (other.gameObject.layer == Definitions.kBlockTrap) {
				TrapTakeDamage(other);
			}
		} else {
			if (other.gameObject.layer == Definitions.kEnemyLayer) {
				EnemyTakeDamage(other);
			}
		}
	}

	public void Remove()
	{
		Timing.KillCoroutines (GetInstanceID().ToString());
		started = false;
		FastPoolManager.GetPool (ammo.id, null, false).FastDestroy (gameObject);
	}
}
