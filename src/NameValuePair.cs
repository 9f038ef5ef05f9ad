using UnityEngine;

public class NameValuePair : MonoBehaviour 
{
	public UILabel nameLabel;
	public UILabel valueLabel;
	
	/// <summary>
	/// Fills both labels of a row in one call, and both labels must be assigned.
	/// </summary>
	public void SetNameValue( string nameText, string valueText )
	{
		nameLabel.text = nameText;
		valueLabel.text = valueText;
	}
}
