/*
 * Runs the pause menu during gameplay: RESUME toggles the pause through QUALANOR_GameplayManager,
 * and EXIT returns to the main menu.
 */
using UnityEngine;

public class QUALANOR_PauseMenu : MenuBase
{
	public enum PauseOptions
	{
		RESUME,
		EXIT
	}

	// Use this for initialization
	void Start () 
	{
        // Lets this menu's sounds play while AudioListener is paused.
        audio.ignoreListenerPause = true;
		base.Start();
	}

	public override void OptionSelected(int option)
	{
		ChangeSelected(option);

		audio.clip = QUALANOR_SoundBank.instance.confirmSelect;
        audio.Play();

        switch (curSelection)
        {
            case (int)PauseOptions.RESUME:
				QUALANOR_GameplayManager.instance.PauseToggle();
                break;
            case (int)PauseOptions.EXIT:
                // Time.timeScale carries over scene loads, so it is set back to 1 before leaving.
                Time.timeScale = 1.0f;
                GameManager.instance.LoadLevel("QUALANOR_MainMenu");
                break;
        }
	}

	public override void ChangeSelected(int s)
	{
		if (s == curSelection || s < 0)
			return;
		
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();

		base.ChangeSelected(s);
	}
}
