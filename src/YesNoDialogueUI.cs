/*
 * A yes/no window whose two buttons both close it, blocking player movement while open and playing
 * a sound on open and close. Closing calls ClearListeners on both buttons and then re-adds only
 * CloseUI.
 */
using TMPro;
using UnityEngine;

public class YesNoDialogueUI : UIWindow
{
	public SpriteButton yesButton;

	public SpriteButton noButton;

	public TextMeshPro boxText;

	protected override void Awake()
	{
		yesButton.OnInteractAction += CloseUI;
		noButton.OnInteractAction += CloseUI;
		base.Awake();
	}

	protected override void OpenUI()
	{
		// The open check stops a second OpenUI from adding this blocker twice.
		if (!open)
		{
			base.OpenUI();
			PlayerController.instance.movementBlockers.Add(this);
			Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.uiWindowOpen), true, null, null, 0.4f);
		}
	}

	protected override void CloseUI()
	{
		if (open)
		{
			base.CloseUI();
			PlayerController.instance.movementBlockers.Remove(this);
			yesButton.ClearListeners();
			noButton.ClearListeners();
			// CloseUI must be re-subscribed after ClearListeners, or the buttons would not close
			// the window next time.
			yesButton.OnInteractAction += CloseUI;
			noButton.OnInteractAction += CloseUI;
			Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.uiWindowClose), true, null, null, 0.4f);
		}
	}
}
