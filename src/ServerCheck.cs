/*
 * Polls url for a comma-separated record and parses a timestamp, a server version and an update
 * flag into statics. It retries every 120 s after an error or an empty reply. UPDATED tells
 * readers that the parsed values are present.
 */
using UnityEngine;
using System.Collections;

public class ServerCheck : MonoBehaviour {

	public string url = "http://www.examplestudio.example/app/check.php?a=survival2";
	public static double TS;
	public static bool UPDATED;
	public static System.Version SERVERVER;
	public static bool NEEDUPDATE;

	/// <summary>
	/// A single wait object is cached and reused for every retry.
	/// </summary>
	WaitForSeconds retry = new WaitForSeconds(120f);

	void Awake() {
		UPDATED = false;
		// Fallback timestamp used until a reply is parsed.
		TS = 1072574834;
		StartCoroutine(Check());
	}

	IEnumerator Check(){
		WWW hs_get = new WWW(url);
		yield return hs_get;
		if(hs_get.error != null){
			yield return retry;
			StartCoroutine(Check());
		}else{
			if(hs_get.text.Length > 0 && hs_get.text != string.Empty){

                string[] fields = hs_get.text.Split(",".ToCharArray());
                // For example, "1500000000,1.2.3,1" sets TS to 1500000000, SERVERVER to 1.2.3 and
                // NEEDUPDATE to true.
                TS = int.Parse(fields[0]);
                SERVERVER = System.Version.Parse(fields[1]);
                NEEDUPDATE = int.Parse(fields[2]) == 1;
				UPDATED = true;
			}else{
				yield return retry;
				StartCoroutine(Check());
			}
		}
	}
}
