/*
 * Cycles a child label through toggleStrings on each click and wraps to the first; SetLabel jumps
 * to a given index and ignores values out of range.
 */
using UnityEngine;

public class ToggleLabel : MonoBehaviour 
{
	public enum MenuLabels { ON, OFF }
	
	public string[] toggleStrings;
	int index;
	UILabel label;
	
	void Awake()
	{
		label = GetComponentInChildren<UILabel>();
	}
	
    public void SetLabel( int i )
	{
		if ( i < 0 || i >= toggleStrings.Length )
		{
			return;
		}
	
		index = i;
		label.text = toggleStrings[index];
    }
	
	void OnClick()
	{
		index++;
		
		if ( index >= toggleStrings.Length )
		{
			index = 0;
		}
		
		label.text = toggleStrings[index];
	}
}
