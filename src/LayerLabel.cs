using UnityEngine;

/// <summary>
/// Keeps one text on every UILabel in this object and its children.
/// </summary>
public class LayerLabel : MonoBehaviour 
{
	UILabel[] labels;
	
	// MODIFIED HideInInspector because the default NGUI label has it too. Information
	// is still serialized to file, but it can't cause something silly to appear in the inspector.
	[SerializeField][HideInInspector]
	private string mText = string.Empty;
	
	// We want to make sure the serialized text gets assigned to all labels as well
	public string text
    {
        get
        {
            return mText;
        }
        set
        {
            // Null is ignored, leaving the previous text on every label.
            if ( value != null )
            {
                mText = value;
                for ( int i = 0; i < labels.Length; ++i )
                {
                    labels[i].text = value;
                }
            }
        }    
    }
	
    void Awake()
    {
    	// Labels are gathered once here, so the setter must not run before Awake, and labels added
    	// later are not updated.
    	labels = this.GetComponentsInChildren<UILabel>();
    }
    
	void Start () 
	{
		// Pushes the serialized text to the labels once they have been found.
		text = mText;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
