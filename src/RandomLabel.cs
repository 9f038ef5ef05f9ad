using UnityEngine;

public class RandomLabel : MonoBehaviour 
{
	
	public UILabel label;
	
	public string[] randomStrings;
	
	void Awake()
	{
		if ( label == null )
		{
			label = GetComponent<UILabel>();
		}
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnEnable()
	{
		// A missing or empty list leaves the label unchanged.
		if ( randomStrings == null || randomStrings.Length == 0 )
		{
			return;
		}
		
		// A fresh pick happens on every enable. The max is excluded, so every index is valid.
		label.text = randomStrings[ Random.Range( 0, randomStrings.Length ) ];
	}
}
