/*
 * Runs the options screen: it shows the mute state, restores the saved control scheme into an
 * ActivationSelector of checkboxes, saves changes to GameManager.SettingsTable, and can switch to
 * a credits view with its own music.
 */
using UnityEngine;

public class QUALANOR_Options : MonoBehaviour
{
    /// <summary>
    /// Values are the indexes saved under Controls and passed to the checkbox selector.
    /// </summary>
    public enum Controls
    {
        CLASSIC,
        JOYSTICK_LEFT,
        JOYSTICK_RIGHT
    }

    public GameObject joystickCheckbox;
    public GameObject classicCheckbox;
    public ToggleLabel muteButton;
    public GameObject credits;
    public GameObject options;
    public GameObject returnButton;

    private ActivationSelector checkBoxes;

	// Use this for initialization
	void Start () 
    {
        if (AudioListener.volume > 0)
            muteButton.SetLabel((int)ToggleLabel.MenuLabels.OFF);
        else
            muteButton.SetLabel((int)ToggleLabel.MenuLabels.ON);

        // hide these
        credits.SetActive(false);
        returnButton.SetActive(false);

        // get the saved control state
        int ctrl = System.BitConverter.ToInt32(((byte[])GameManager.SettingsTable["Controls"]), 0); 
        // The Controls value above is read as bytes, so settings must already have been loaded, as
        // QUALANOR_MainMenu.Start does.
        checkBoxes = GetComponent<ActivationSelector>();
        checkBoxes.SetSelected(ctrl);
	}

    void Update()
    {
    }

    void MutePressed()
    {
        AudioUtility.Mute();

        if (AudioListener.volume > 0)
            GameManager.SettingsTable["Mute"] = 0;
        else
            GameManager.SettingsTable["Mute"] = 1;

        GameManager.SaveSettings();
    }

    void CreditsPressed()
    {
        credits.SetActive(true);
        returnButton.SetActive(true);

        // Credits replace the options view; ReturnPressed leaves by loading the main menu scene.
        options.SetActive(false);

        // Start the song
        GameManager.instance.audio.Stop();
        // Game music is stopped so only the credits object's audio plays.
        credits.audio.Play();
    }

    void ControlsButtonPressed(int selection)
    {
        checkBoxes.SetSelected(selection);

        // Stored as an int and saved at once.
        GameManager.SettingsTable["Controls"] = selection;
        GameManager.SaveSettings();
    }

    void ReturnPressed()
    {
        GameManager.instance.LoadLevel("QUALANOR_MainMenu");
    }
}
