/*
 * Adds a second axis that shifts pages through an ActivationSelector, plus Escape to go back.
 * Going back or confirming either reactivates the previous menu and hides this one or, with no
 * previous menu, loads a scene from loadScenes. Each frame its own page input runs before the base
 * option handling, and sound cues come from the shared sound bank.
 */
using UnityEngine;

public class PageMenu : MenuBase 
{
	
	protected ActivationSelector selector;
	public string[] loadScenes;
	public string pageAxis = "Horizontal";
	float pageTimer;
	
	public UILabel debugLabel;
	
	// Button Press Testing Vars
	protected int numPresses;
	protected bool buttonPress;

	// Use this for initialization
	void Awake () 
	{
		selector = GetComponent<ActivationSelector>();
		
		if ( debugLabel )
		{
			debugLabel.text = "PRESS 0";
		}
	}

	public override void ReceiveInput()
	{
		// Navigate between pages
		float input = Input.GetAxisRaw( pageAxis );
		
		if ( pageAxis == "Vertical" )
		{
			input *= -1.0f;
		}
		
		// Same timing logic from the player controller for axis change events
		if ( input < -0.01f ) // negative
		{
			pageTimer -= realTimeDelta;
			
			if ( pageTimer <= 0 ) // Trigger event
			{
				// Page turns repeat at changeDelay like option steps, but on a timer of their own.
				pageTimer = changeDelay;
				Back();
			}
		}
		
		else if ( input > 0.01f ) // positive
		{
			pageTimer -= realTimeDelta;
			
			if ( pageTimer <= 0 ) // Trigger event
			{
				pageTimer = changeDelay;
				Next();
			}
		}
		
		else // clear
		{
			pageTimer = 0.0f;
		}
		
		// Back out of menu
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			if ( prevMenu )
			{
				prevMenu.gameObject.SetActive( true );
				gameObject.SetActive( false );
			}
			else
			{
				if ( loadScenes != null && loadScenes.Length > 0 )
				{
					// Escape loads the first scene, while confirming loads the scene at the chosen
					// option's index.
					GameManager.instance.LoadLevel ( loadScenes[0] );
				}
			}
		}
		
		// Next and Back set this flag and skip while it is set, so clearing it here allows at most
		// one page shift between calls of ReceiveInput.
		buttonPress = false;
		base.ReceiveInput();
	}
	
	public override void OptionSelected( int option )
	{
		ChangeSelected( option );
		
		audio.clip = QUALANOR_SoundBank.instance.confirmSelect;
		audio.Play();
		
		if ( prevMenu )
		{
			prevMenu.gameObject.SetActive( true );
			gameObject.SetActive( false );
		}
		else
		{
			if ( loadScenes != null && loadScenes.Length > 0 )
			{
				GameManager.instance.LoadLevel ( loadScenes[option] );
			}
		}
	}
	
	public virtual void Next()
	{
		if ( buttonPress )
		{
			return;
		}
		
		selector.ShiftSelection( 1 );
		
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();
		
		// Button Press Testing
		numPresses++;
		if ( debugLabel )
		{
			debugLabel.text = "PRESS " + numPresses;
		}
		buttonPress = true;
	}
	
	public virtual void Back()
	{
		if ( buttonPress )
		{
			return;
		}
		
		selector.ShiftSelection( -1 );
	
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();
		
		// Button Press Testing
		numPresses++;
		if ( debugLabel )
		{
			debugLabel.text = "PRESS " + numPresses;
		}
		buttonPress = true;
	}
	
	public override void ChangeSelected( int s )
	{
		int prev = curSelection;
		
		base.ChangeSelected( s );
		
		// No sound plays when the selection is unchanged or was negative before.
		if ( prev == s || prev < 0 )
		{
			return;
		}
		
		audio.clip = QUALANOR_SoundBank.instance.changeSelect;
		audio.Play();
	}
}
