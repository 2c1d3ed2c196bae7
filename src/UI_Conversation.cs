using UnityEngine;
using TMPro;

/// <summary>
/// The NPC dialog panel: the speaker's portrait and name and one line at a time; after the last line
/// it closes and runs the callback (a quest's begin or complete, or nothing).
/// </summary>
public class UI_Conversation : MonoBehaviour
{
	public GameObject mainContainer;
	public Animator portrait;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI dialogText;

	string[] dialogs;
	int line;
	System.Action callback;

	/// <summary>
	/// The name is shown as given (callers translate it); each line is translated as it is shown.
	/// </summary>
	public void Show(AnimatorOverrideController anim, string npcName, string[] dialogs, System.Action callback)
	{
		this.dialogs = dialogs;
		this.callback = callback;
		line = 0;

		if (anim != null)
		{
			portrait.runtimeAnimatorController = anim;
		}

		nameText.text = npcName;
		mainContainer.SetActive(true);
		ShowLine();
	}

	public void Next()
	{
		GameController.instance.sound.PlayClick();
		line++;
		ShowLine();
	}

	/// <summary>
	/// Past the last line (or with no lines at all) the panel closes and the callback runs once.
	/// </summary>
	void ShowLine()
	{
		if (dialogs != null && line < dialogs.Length)
		{
			dialogText.text = GameController.instance.lang.Translate(dialogs[line]);
			return;
		}

		System.Action done = callback;
		Hide();

		if (done != null)
		{
			done();
		}
	}

	/// <summary>
	/// Closing from outside drops the callback without running it.
	/// </summary>
	public void Hide()
	{
		callback = null;
		dialogs = null;
		mainContainer.SetActive(false);
	}
}
