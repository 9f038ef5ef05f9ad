/*
 * Runs the title screen: it loads saved settings or creates defaults, applies mute, starts the
 * title music, and sends each menu option to a scene or to quitting. Horizontal input turns the
 * QUALANOR_ThisGuy figure on every update. Mute is kept in GameManager.SettingsTable and saved
 * each time it is toggled.
 */
using UnityEngine;

public class QUALANOR_MainMenu : MenuBase
{
	/// <summary>
	/// Values match curSelection; the switch in OptionSelected depends on these values, not on the
	/// order of its cases.
	/// </summary>
	public enum MainMenuOptions
	{
		START,
		HOW_TO_PLAY,
		HIGH_SCORES,
        CREDITS,
		EXIT
	}

    public string mainGameScene;
    public string howToPlayScene;
    public string highScoresScene;
    public string creditsScene;

    public ToggleLabel muteButton;

    public GameObject titleEffect;

    public QUALANOR_ThisGuy thisGuy;

	// Use this for initialization
	void Start () 
	{
        base.Start();

        // When settings load, Mute arrives as bytes and any positive Int32 mutes audio. Otherwise
        // defaults of 0 are stored, saved and loaded again, so the table is refilled through
        // LoadSettings, whose entries the byte[] casts here and in QUALANOR_Options expect.
        if (GameManager.LoadSettings())
        {
            if (System.BitConverter.ToInt32((byte[])GameManager.SettingsTable["Mute"], 0) > 0)
                AudioUtility.SetMute(true);
        }
        else
        {
            GameManager.SettingsTable["Mute"] = 0;
            GameManager.SettingsTable["Controls"] = 0;
            GameManager.SaveSettings();
            GameManager.LoadSettings();
        }

        // The button label follows the listener volume, not the stored flag.
        if (AudioListener.volume > 0)
            muteButton.SetLabel((int)ToggleLabel.MenuLabels.OFF);
        else
            muteButton.SetLabel((int)ToggleLabel.MenuLabels.ON);

        // make the music start    
        if (GameManager.instance && GameManager.instance.gameObject.activeSelf)
        {
            // Full volume, unless the title music starts here at half.
            GameManager.instance.audio.volume = 1.0f;
            // Switching clips starts the title music at half volume; if it is already the clip but
            // stopped, it restarts at full volume.
            if (GameManager.instance.audio.clip != QUALANOR_SoundBank.instance.titleMusic)
            {
                GameManager.instance.audio.volume = 0.5f;
                GameManager.instance.audio.clip = QUALANOR_SoundBank.instance.titleMusic;
                GameManager.instance.audio.Play();
            }
            else if (!GameManager.instance.audio.isPlaying)
            {
                GameManager.instance.audio.Play();
            }
        }

        titleEffect.SetActive(false);

        // Clears any listener pause that a previous scene left set.
        AudioListener.pause = false;
	}

	void Update()
	{
		base.Update();

		// Read every frame: right turns right, left turns left, and no horizontal input cancels
		// the turn.
		if (Input.GetAxis("Horizontal") > 0){
			thisGuy.TurnRight();
		}
		else if (Input.GetAxis("Horizontal") < 0){
			thisGuy.TurnLeft();
		}
		else {
			thisGuy.CancelTurn();
		}
	}

	public override void ReceiveInput()
    {
		base.ReceiveInput();

        // Escape quits the application from this screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public override void OptionSelected(int option)
	{
		ChangeSelected(option);

		audio.clip = QUALANOR_SoundBank.instance.confirmSelect;
        audio.Play();

        switch (curSelection)
        {
            case (int)MainMenuOptions.START:
                GameManager.instance.LoadLevel(mainGameScene);
                break;
            case (int)MainMenuOptions.HOW_TO_PLAY:
                GameManager.instance.LoadLevel(howToPlayScene);
                break;
            case (int)MainMenuOptions.HIGH_SCORES:
                GameManager.instance.LoadLevel(highScoresScene);
                break;
            case (int)MainMenuOptions.EXIT:
                Application.Quit();
                break;
            case (int)MainMenuOptions.CREDITS:
                GameManager.instance.LoadLevel(creditsScene);
                break;
        }
	}

	public override void ChangeSelected(int s)
	{
		if (curSelection == s || s < 0)
			return;
		
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();

		base.ChangeSelected(s);
	}

    void MutePressed()
    {
        AudioUtility.Mute();

        // The flag is read from the volume after AudioUtility.Mute, so the saved value matches the
        // new state: 0 when sound is on, 1 when muted.
        if (AudioListener.volume > 0)
            GameManager.SettingsTable["Mute"] = 0;
        else
            GameManager.SettingsTable["Mute"] = 1;

        GameManager.SaveSettings();
    }

    void ActivateEffect()
    {
        // Shows the title effect that Start hid.
        titleEffect.SetActive(true);
    }
}
