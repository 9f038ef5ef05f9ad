/*
 * On Start, replaces the sibling label's text with the configured text if the running platform
 * appears in the platform list; otherwise the label keeps its own text.
 */
using UnityEngine;

public class AlternateText : MonoBehaviour 
{
	UILabel label;
	public string text;
	public RuntimePlatform[] platforms;
	
	void Awake()
	{
		label = GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () 
	{
		if ( platforms != null )
		{
			for ( int i = 0; i < platforms.Length; ++i )
			{
				if ( platforms[i] == Application.platform )
				{
					label.text = text;
					break;
				}
			}
		}
	}
}
