/*
 * Credits menu that plays a change sound when the selection moves and a confirm sound when an
 * option is chosen, and loads the main menu scene on Escape. Choosing option 0 hides this menu,
 * shows the options object and hides the return button.
 */
using UnityEngine;

public class QUALANOR_Credits : MenuBase 
{

	public GameObject options;
	
	public GameObject returnButton;
	
	void Start () 
	{
		base.Start();
		
		returnButton.SetActive(true);
	}
	
	public override void ReceiveInput()
	{
		base.ReceiveInput();
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GameManager.instance.LoadLevel("QUALANOR_MainMenu");
		}
	}
	
	public override void OptionSelected (int option)
	{
		ChangeSelected(option);
		
		audio.PlayOneShot(QUALANOR_SoundBank.instance.confirmSelect);
		
		if(curSelection == 0)
		{
			gameObject.SetActive(false);
			options.SetActive(true);
			returnButton.SetActive(false);
			// Switches music: the game manager's source starts and this menu's own source stops.
			GameManager.instance.audio.Play();
			audio.Stop();
		}
	}
	
	public override void ChangeSelected(int s)
	{
		// Ignores reselecting the current entry or a negative index, so neither makes a sound.
		if(s == curSelection || s < 0)
			return;
		
		audio.PlayOneShot(QUALANOR_SoundBank.instance.changeSelect);
		
		base.ChangeSelected(s);
	}
	
}
