using UnityEngine;
using DG.Tweening;
using TMPro;

/// <summary>
/// A question with two buttons. The prompt's own game object is its container, so callers can test
/// gameObject.activeInHierarchy to see whether it is open; it hides itself at start.
/// </summary>
public class UI_YesNoPrompt : MonoBehaviour
{
	public TextMeshProUGUI text;
	public TextMeshProUGUI yesText;
	public TextMeshProUGUI noText;

	System.Action yesCallback;
	System.Action noCallback;
	bool opened;

	void Awake()
	{
		// Awake also runs on the first Open when the prompt starts inactive; it must not close it
		// then.
		if (!opened)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens before writing the labels, so a prompt that has never been active is set up first.
	/// </summary>
	public void ShowPrompt(string text, System.Action yesCallback, string yesText, System.Action noCallback, string noText)
	{
		this.yesCallback = yesCallback;
		this.noCallback = noCallback;
		Open(0.05f);
		this.text.text = text;
		this.yesText.text = yesText;
		this.noText.text = noText;
	}

	/// <summary>
	/// Shows at once and grows to full size over speed seconds.
	/// </summary>
	public void Open(float speed)
	{
		opened = true;
		// Finishing a running close first keeps its end from hiding the prompt again.
		transform.DOComplete();
		gameObject.SetActive(true);
		transform.localScale = Vector3.one * 0.75f;
		transform.DOScale(1f, speed);
	}

	/// <summary>
	/// Shrinks over speed seconds, then hides.
	/// </summary>
	public void Close(float speed)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		opened = false;
		transform.DOComplete();
		transform.DOScale(0.75f, speed).OnComplete(Hide);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Yes()
	{
		Answer(yesCallback);
	}

	public void No()
	{
		Answer(noCallback);
	}

	/// <summary>
	/// The callbacks are cleared before the chosen one runs, so it may open a new prompt.
	/// </summary>
	void Answer(System.Action callback)
	{
		GameController.instance.sound.PlayClick();
		yesCallback = null;
		noCallback = null;
		Close(0.05f);

		if (callback != null)
		{
			callback();
		}
	}
}
