/*
 * Activates exactly one randomly chosen object from buttons each time the component starts or is
 * re-enabled.
 */
using UnityEngine;

public class UI_RandomMenuButton : MonoBehaviour {

	public GameObject[] buttons;

	/// <summary>
	/// Unity calls OnEnable before Start on first activation; this flag keeps the first pick to
	/// Start alone.
	/// </summary>
	bool started;
	void Start(){
		RandomEnable ();
		started = true;
	}

	void OnEnable(){
		if (started) {
			RandomEnable ();
		}
	}

	void RandomEnable(){
		int random = Random.Range (0, buttons.Length);
		for (var i = 0; i < buttons.Length; i++) {
			buttons [i].SetActive (i == random);
		}
	}

}
