/*
 * Static vector helpers: a half-space side test, random vectors drawn per axis within given scales
 * (optionally normalized or set to a length), and wrapping of Euler angles.
 */
using UnityEngine;

public class VectorUtility 
{
	/** Determines which side of the transform point intersects */
	public static float HalfSpaceTest( Transform trans, Vector3 point )
	{
		Vector3 to = point - trans.position;
		// Positive toward the transform's right, negative toward its left and zero on the plane;
		// as a cosine it stays within -1..1.
		return Vector3.Dot( trans.right, to.normalized ); 
	}
	
	public static Vector3 GetRandomVectorNorm( float xScale, float yScale, float zScale )
	{
		// Zero scales on all axes give a zero vector, which stays zero when normalized.
		return GetRandomVector( xScale, yScale, zScale ).normalized;
	}

	public static Vector3 GetRandomVector( float xScale, float yScale, float zScale )
	{
		Vector3 ret;
		
		ret.x = Random.Range( -xScale, xScale );
		ret.y = Random.Range( -yScale, yScale );
		ret.z = Random.Range( -zScale, zScale );
		
		return ret;
	}
	
	public static Vector3 GetRandomVectorMag( float xScale, float yScale, float zScale, float magnitude )
	{
		return GetRandomVectorNorm( xScale, yScale, zScale ) * magnitude;
	}
	
	public static Vector3 NormalizeAngle( Vector3 vector )
	{
		// Brings each component into -180..180 by whole turns, e.g. 270 becomes -90 and -540
		// becomes -180.
		while( vector.x < -180 )
		{
			vector.x += 360;
		}
		
		while( vector.y < -180 )
		{
			vector.y += 360;
		}
		
		while( vector.z < -180 )
		{
			vector.z += 360;
		}
		
		while( vector.x > 180 )
		{
			vector.x -= 360;
		}
		
		while( vector.y > 180 )
		{
			vector.y -= 360;
		}
		
		while( vector.z > 180 )
		{
			vector.z -= 360;
		}
		
		return vector;
	}
}
