/*
 * Base for menus navigated along one input axis in unscaled time. Update reads input, moves the
 * selection with wraparound and keeps an optional cursor on the selected option. Holding the axis
 * repeats the step every changeDelay seconds. The Confirm button passes the current index to the
 * subclass's OptionSelected.
 */
using UnityEngine;

public abstract class MenuBase : IgnoreTimeScale 
{
	// Menu options
	public GameObject[] optionObjects;
	public GameObject cursor;
	public int curSelection;
	
	// Menu properties
	public string menuAxis = "Vertical";
	public float changeDelay = 1.0f;
	protected float changeTimer;
	
	public abstract void OptionSelected( int option );
	
	protected MenuBase prevMenu;
	
	public MenuBase PrevMenu
	{
		get{ return prevMenu; }
		set{ prevMenu = value; }
	}
	
	public void Start()
	{
		ChangeSelected( 0 );
	}

	// Update is called once per frame
	public void Update () 
	{
		UpdateRealTimeDelta();
		
		ReceiveInput();
		
		if ( cursor )
		{
			if ( optionObjects.Length > 0 && curSelection < optionObjects.Length && curSelection >= 0 )
			{
				cursor.transform.position = optionObjects[ curSelection ].transform.position;
			}
		}
	}
	
	public virtual void ReceiveInput()
	{
		float input = Input.GetAxisRaw( menuAxis );
		
		if ( menuAxis == "Vertical" )
		{
			// Flipped so that pushing up, which reads positive, moves to the previous option.
			input *= -1.0f;
		}
		
		// Same timing logic from the player controller for axis change events
		if ( input < -0.01f ) // negative
		{
			// The timer sits at zero after a release, so the first push moves at once and holding
			// repeats every changeDelay.
			changeTimer -= realTimeDelta;
			
			if ( changeTimer <= 0 ) // Trigger event
			{
				changeTimer = changeDelay;
				
				int newSelection = curSelection - 1;
				
				if ( newSelection < 0 )
				{
					// Wraps from the first option to the last.
					newSelection = optionObjects.Length - 1;
				}
				
				ChangeSelected( newSelection );
			}
		}
		
		else if ( input > 0.01f ) // positive
		{
			changeTimer -= realTimeDelta;
			
			if ( changeTimer <= 0 ) // Trigger event
			{
				changeTimer = changeDelay;
				
				int newSelection = curSelection + 1;
				
				if ( newSelection >= optionObjects.Length )
				{
					newSelection = 0;
				}
				
				ChangeSelected( newSelection );
			}
		}
		
		else // clear
		{
			changeTimer = 0.0f;
		}
		
		if ( Input.GetButtonDown( "Confirm" ) )
		{
			OptionSelected();
		}
	}
	
	public virtual void OptionSelected()
	{
		OptionSelected( curSelection );
	}
	
	public virtual void ChangeSelected( int s )
	{
		curSelection = s;
		
		if ( cursor )
		{
			// The bounds check leaves the cursor in place when the list is empty or the index is
			// out of range.
			if ( optionObjects.Length > 0 && curSelection < optionObjects.Length && curSelection >= 0 )
			{
				cursor.transform.position = optionObjects[ curSelection ].transform.position;
			}
		}
	}
}
