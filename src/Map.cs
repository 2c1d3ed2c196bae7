/*
 * Tracks a level's zones, found among its children, and the index of the zone the player is in,
 * with -1 meaning none. It also tracks objects spawned during play, so Reset can remove them and
 * return every zone to its start state.
 */
using UnityEngine;
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;

public class Map: MonoBehaviour {
    public Tilemap map;
	[SerializeField]
	private Zone[] zones;
	public int myCurrentZone = -1;
	public Transform townEntry;
	public List<Objects> spawned = new List<Objects>();
	
    void Awake() {
		zones = GetComponentsInChildren<Zone>();
	}

	void Start() {
	}

	public void Reset() {
		myCurrentZone = -1;
		for (int i = 0; i < spawned.Count; i++) {
			// Null or already inactive entries are skipped, and the list is cleared afterwards
			// either way.
			if (spawned[i] != null && spawned[i].gameObject.activeInHierarchy) {
				spawned[i].Remove();
			}
		}
		spawned.Clear();
		for(int i = 0; i < zones.Length; i++) {
			ResetZone(i);
		}
	}

	public void Delete()
    {
		for(int i = 0; i < zones.Length; i++)
        {
			// Zones whose asset is marked survival are cast to SurvivalZoneController so their
			// save can be deleted.
			if(zones[i].zoneAsset.survival)
            {
				((SurvivalZoneController)zones[i]).DeleteSurvivalSave();
            }
        }
    }

	public void AddSpawned(Objects obj) {
		if (!spawned.Contains(obj))
			spawned.Add(obj);
	}
	
	public void ResetZone(int zone) {
		zones[zone].Reset();
	}

	public Zone Zone(int i)
    {
		return zones[i];
    }
	
	public bool InSurvivalZone { get { return myCurrentZone != -1 && CurrentZone.zoneAsset.survival; }}
	public bool InSurvivalArena { get { return myCurrentZone != -1 && CurrentZone.zoneAsset.arena; }}
	
	public void RestartEnemies() {
		for(int i = 0 ; i < zones.Length ; i++) {
			zones[i].RestartEnemies();
		}
	}
	
	public Zone CurrentZone {
		// The -1 check lets InSurvivalZone, InSurvivalArena and InArena return false instead of
		// reading a null zone.
		get { return myCurrentZone == -1 ? null : zones[myCurrentZone]; }
	}
	
	public Vector3 ZoneEntryPoint(int zone) {
		return zones[zone].entryPoint.position;
	}
	
	public bool InArena() {
		if (myCurrentZone == -1)
			return false;
		return CurrentZone.zoneAsset.arena;
	}

	public void CheckEmptyZone() {
	}
}
