/*
 * On selection, plays the confirm sound and then returns to prevMenu if one is set. Otherwise
 * START_GAME mutes the game manager's audio and loads the scene at the selector's current index,
 * and MAIN_MENU loads the last loadScenes entry.
 */
using UnityEngine;

public class QUALANOR_GameModeMenu : PageMenu
{
	public override void OptionSelected (int option)
	{
		ChangeSelected(option);
		
		audio.clip = QUALANOR_SoundBank.instance.confirmSelect;
		audio.Play();
		
		if(prevMenu)
		{
			prevMenu.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
		else if(loadScenes != null && loadScenes.Length > 0)
		{
			if(option == (int)Options.START_GAME)
			{
				GameManager.instance.audio.volume = 0;
				GameManager.instance.LoadLevel(loadScenes[selector.curSelected]);
			}
			else if(option == (int)Options.MAIN_MENU)
			{
				GameManager.instance.LoadLevel(loadScenes[loadScenes.Length - 1]);
			}
		}
	}
	
	public enum Options { START_GAME, MAIN_MENU };
}
