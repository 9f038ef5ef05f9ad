using UnityEngine;

public class RandomPointInBounds : MonoBehaviour 
{
	public Vector3 center;
	public Vector3 extents;
	
	public bool colliderBased;
	
	// Use this for initialization
	void Start () 
	{
		// Inherit values from collider
		if ( colliderBased && collider != null )
		{
			center = collider.bounds.center;
			extents = collider.bounds.extents;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Bounds are re-read every frame so the area follows a moving collider, and the resulting
		// points are in world space.
		if ( colliderBased && collider != null )
		{
			center = collider.bounds.center;
			extents = collider.bounds.extents;
		}
	}
	
	public Vector3 GetRandomPoint()
	{
		//Find a random point within the range of the given points
		Vector3 ret;
		ret = new Vector3();
		
		for ( int i = 0; i < 3; ++i )
		{
			// Each axis is uniform within center ± extent. Center 5 with extent 2 gives 3 to 7.
			ret[i] = center[i] + Random.Range( extents[i] * -1 , extents[i] );
		}
		
		return ret;
	}
}
