using UnityEngine;

public class DistanceDepth : MonoBehaviour 
{
	public UIWidget widget;
	public int depthRange;
	public int depthMin;
	public float minZ;
	public float maxZ;
	
	float lerpTime;

	// Use this for initialization
	void Start () 
	{
		if ( widget == null )
		{
			widget = GetComponent<UIWidget>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Maps z in minZ..maxZ to depth depthMin+depthRange down to depthMin. With min 10 and
		// range 20, z halfway gives 20. Lerp clamps t, so z outside the range holds the end depth.
		lerpTime = ( transform.position.z - minZ ) / ( maxZ - minZ );
		
		widget.depth = (int) Mathf.Lerp( depthMin + depthRange, depthMin, lerpTime );
	}
}
