using UnityEngine;

/// <summary>
/// First-run tutorial panel: shows one step at a time and moves on when the player does what the
/// step asks; after the last step play starts.
/// </summary>
public class Tutorial : MonoBehaviour {

	// In the order of the texts TUTORIAL_STEP_TITLE_n / TUTORIAL_STEP_MESSAGE_n.
	public enum Step {
		Jump,
		DoubleJump,
		MaxJump,
		Zombie
	}

	public tk2dTextMesh title;
	public tk2dTextMesh stepTitle;
	public tk2dTextMesh message;
	public Gameplay gameplay;
	public HUD hud;

	private Step currentStep;
	private bool isRunning;

	void Start() {
		// Found by MainMenu and Player during Awake, so it hides only here.
		gameObject.SetActive(false);
	}

	public void Begin() {
		gameObject.SetActive(true);
		isRunning = true;

		title.text = EvlalixStringManager.sharedManager().getString(EvlalixStrings.TUTORIAL_TITLE);
		title.Commit();

		ShowStep(Step.Jump);
	}

	/// <summary>
	/// Only the current step passes; calls outside the tutorial or for other steps are ignored.
	/// </summary>
	public void CheckStep(Step step) {
		if (!isRunning || step != currentStep) {
			return;
		}

		if (step == Step.Zombie) {
			End();
		} else {
			ShowStep(step + 1);
		}
	}

	void ShowStep(Step step) {
		currentStep = step;

		// Titles and messages alternate, so step n's title is TUTORIAL_STEP_TITLE_0 + 2n.
		EvlalixStrings titleId = EvlalixStrings.TUTORIAL_STEP_TITLE_0 + 2 * (int)step;
		stepTitle.text = EvlalixStringManager.sharedManager().getString(titleId);
		stepTitle.Commit();
		message.text = EvlalixStringManager.sharedManager().getString(titleId + 1);
		message.Commit();
	}

	// Starts play the way MainMenu.ApplyStartGame does.
	void End() {
		isRunning = false;
		gameObject.SetActive(false);

		gameplay.SetState(Gameplay.State.Ingame);
		hud.gameObject.SetActive(true);
		hud.UpdateCharacterIcon();
		hud.ShowPowerupsButtons();
	}
}
