using UnityEngine;

/// <summary>
/// The town: one portal per zone (closed until the host activates the zone) and the portal that
/// follows the host into a zone.
/// </summary>
public class TownController : MonoBehaviour
{
	public HostPortal hostPortal;
	public Teleporter[] portals;

	/// <summary>
	/// Each zone gets a button in the teleport list.
	/// </summary>
	void Start()
	{
		for (int i = 0; i < portals.Length; i++)
		{
			GameController.instance.hud.teleport.AddZone(portals[i].zoneAsset.zoneId, portals[i].zoneAsset);
		}
	}

	public void EnableTeleporter(int zone)
	{
		for (int i = 0; i < portals.Length; i++)
		{
			if (portals[i].zoneAsset.zoneId == zone)
			{
				portals[i].EnableTeleporter(true);
			}
		}
	}
}
