/*
 * A menu whose options open how-to-play pages within the same scene, or return to the main menu
 * through the EXIT option or the Escape key.
 */
using UnityEngine;

public class QUALANOR_HowToPlayMenu : MenuBase
{
	/// <summary>
	/// Option indexes are also indexes into the ActivationSelector's selectionObjects.
	/// </summary>
	public enum HowToPlayPages
	{
		CONTROLS,
		POWERUPS,
		GUYS,
		EXIT
	}

	public string mainMenuScene = "QUALANOR_MainMenu";

	private ActivationSelector pages;

	public UILabel title;
	
	// Use this for initialization
	void Start () 
	{
		pages = GetComponent<ActivationSelector>();
		base.Start();
	}
	
	public override void ReceiveInput()
    {
		base.ReceiveInput();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameManager.instance.LoadLevel(mainMenuScene);
        }
    }

    public override void OptionSelected(int option)
	{
		ChangeSelected(option);

		audio.clip = QUALANOR_SoundBank.instance.confirmSelect;
        audio.Play();

        // Hides this menu and activates the page with the same index, giving that page this menu
        // as PrevMenu and resetting its own selector to the first entry.
        if (option != (int)HowToPlayPages.EXIT)
        {
            gameObject.SetActive(false);

            pages.SetSelected(option);

            pages.selectionObjects[option].GetComponent<PageMenu>().PrevMenu = this;
            pages.selectionObjects[option].GetComponent<ActivationSelector>().SetSelected(0);
        }
        else
        {
            GameManager.instance.LoadLevel(mainMenuScene);
        }
	}

	public override void ChangeSelected(int s)
	{
        // When nothing changes, base.ChangeSelected is skipped as well, not just the sound.
        if (curSelection == s || s < 0)
            return;

		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();

		base.ChangeSelected(s);
	}
}
