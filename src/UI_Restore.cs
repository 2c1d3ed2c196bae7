/*
 * Sends the typed text to the server's ReAcc call, then empties the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Restore : MonoBehaviour {

	[SerializeField]
	private InputField input;

	public void Restore() {
		GameController.instance.server.ReAcc (input.text);
		input.text = string.Empty;
	}
}
