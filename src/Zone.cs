using UnityEngine;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// One zone of the map. Entering moves the player to its entry point, opens its exit portals and
/// spawns its resource nodes and (on the host) its enemies; leaving or a reset clears what it spawned
/// and closes its portals. Enemies come back a while after the last one dies.
/// </summary>
public class Zone : MonoBehaviour
{
	public ZoneAsset zoneAsset;
	public Transform entryPoint;
	// Enemy kinds (id = pool id, prefab = enemy) spawned in turn at the enemy spots.
	public ItemAsset[] enemies = new ItemAsset[0];
	public Vector2[] enemySpots = new Vector2[0];
	public ItemAsset[] resources = new ItemAsset[0];
	public Vector2[] resourceSpots = new Vector2[0];
	// Portals that belong to this zone: the town portal that leads in and the exits inside.
	public Teleporter[] portals = new Teleporter[0];
	public float respawnDelay = 10f;

	protected List<Enemy> spawnedEnemies = new List<Enemy>();
	protected List<Objects> spawned = new List<Objects>();

	public PhotonView PhotonView
	{
		get { return GetComponent<PhotonView>(); }
	}

	bool Current
	{
		get { return GameController.instance.map.myCurrentZone == zoneAsset.zoneId; }
	}

	public virtual void Init(bool fromTrigger)
	{
		GameController.instance.map.myCurrentZone = zoneAsset.zoneId;
		MovePlayer(entryPoint.position, zoneAsset.zoneId);
		// The zone's day is set before its enemies spawn, as they scale with it.
		GameController.instance.time.EnterZone(StartDay());
		if (PhotonNetwork.isMasterClient)
		{
			Spawn();
		}
		SpawnNodes();
		for (int i = 0; i < portals.Length; i++)
		{
			if (portals[i].exit)
			{
				portals[i].EnableTeleporter(true, true);
			}
		}
		GameController.instance.sound.PlayDayMusic();
		if (fromTrigger)
		{
			GameController.instance.hud.message.Show(zoneAsset.zoneTitle, true);
		}
	}

	public void ExitZone(bool fromTrigger)
	{
		GameController.instance.map.myCurrentZone = -1;
		MovePlayer(GameController.instance.map.townEntry.position, -1);
		Reset();
		GameController.instance.time.LeaveZone();
		GameController.instance.sound.PlayTownMusic();
		GameController.instance.Save();
	}

	/// <summary>
	/// The player's "zone" property tells the others where this player is.
	/// </summary>
	void MovePlayer(Vector3 position, int zone)
	{
		PlayerController player = GameController.instance.player;
		if (player == null)
		{
			return;
		}
		player.StopMoving();
		player.transform.position = position;
		Hashtable property = new Hashtable();
		property["zone"] = zone;
		PhotonNetwork.player.SetCustomProperties(property);
	}

	/// <summary>
	/// Online the master makes the enemies for every player; each one tells its zone by its
	/// instantiation data.
	/// </summary>
	void Spawn()
	{
		for (int i = 0; i < enemySpots.Length && enemies.Length > 0; i++)
		{
			ItemAsset asset = enemies[i % enemies.Length];
			if (!PhotonNetwork.offlineMode)
			{
				PhotonNetwork.InstantiateSceneObject(asset.prefab.name, transform.position + (Vector3)enemySpots[i], Quaternion.identity, 0, new object[] { zoneAsset.zoneId });
				continue;
			}
			Enemy enemy = FastPoolManager.GetPool(asset.id, asset.prefab).FastInstantiate(transform).GetComponent<Enemy>();
			enemy.zoneId = zoneAsset.zoneId;
			enemy.Init(enemySpots[i]);
			AddEnemySpawned(enemy);
		}
	}

	/// <summary>
	/// Every player makes the same nodes.
	/// </summary>
	void SpawnNodes()
	{
		for (int i = 0; i < resourceSpots.Length && resources.Length > 0; i++)
		{
			ItemAsset asset = resources[i % resources.Length];
			Resource node = FastPoolManager.GetPool(asset.id, asset.prefab).FastInstantiate(transform).GetComponent<Resource>();
			node.myZone = this;
			// The spot's index, the same for every player, so a hit sent to the others finds this node.
			node.networkObjectId = -1 - i;
			node.Init(resourceSpots[i].x, resourceSpots[i].y);
			AddSpawned(node);
		}
	}

	/// <summary>
	/// Removes what the zone spawned and closes its portals.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < spawnedEnemies.Count; i++)
		{
			if (spawnedEnemies[i] != null && spawnedEnemies[i].gameObject.activeInHierarchy)
			{
				spawnedEnemies[i].Remove();
			}
		}
		spawnedEnemies.Clear();
		for (int i = 0; i < spawned.Count; i++)
		{
			if (spawned[i] != null && spawned[i].gameObject.activeInHierarchy)
			{
				spawned[i].Remove();
			}
		}
		spawned.Clear();
		for (int i = 0; i < portals.Length; i++)
		{
			portals[i].Reset();
		}
	}

	/// <summary>
	/// Only survival zones keep their state.
	/// </summary>
	public virtual void Save()
	{
	}

	/// <summary>
	/// The day a visit starts on; a survival zone continues its saved day.
	/// </summary>
	protected virtual float StartDay()
	{
		return 1;
	}

	public void RestartEnemies()
	{
		for (int i = 0; i < spawnedEnemies.Count; i++)
		{
			if (spawnedEnemies[i] != null && spawnedEnemies[i].alive)
			{
				spawnedEnemies[i].HostRestart();
			}
		}
	}

	public void AddSpawned(Objects obj)
	{
		if (!spawned.Contains(obj))
		{
			spawned.Add(obj);
		}
	}

	public void AddEnemySpawned(Enemy enemy)
	{
		if (!spawnedEnemies.Contains(enemy))
		{
			spawnedEnemies.Add(enemy);
		}
	}

	public void RemoveEnemy(Enemy enemy)
	{
		spawnedEnemies.Remove(enemy);
		if (spawnedEnemies.Count == 0 && Current)
		{
			Invoke("Respawn", respawnDelay);
		}
	}

	void Respawn()
	{
		if (Current && spawnedEnemies.Count == 0 && PhotonNetwork.isMasterClient)
		{
			Spawn();
		}
	}

	public void RemoveNetworkObject(int networkObjectId)
	{
		spawned.RemoveAll(o => o == null || o.networkObjectId == networkObjectId);
	}

	/// <summary>
	/// A hit on a resource node from another player.
	/// </summary>
	[PunRPC]
	void RPCNodeTakeDamage(int networkObjectId, int dmg)
	{
		for (int i = 0; i < spawned.Count; i++)
		{
			if (spawned[i] != null && spawned[i].networkObjectId == networkObjectId)
			{
				spawned[i].RPCTakeDamage(dmg);
				return;
			}
		}
	}
}
