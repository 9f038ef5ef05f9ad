using UnityEngine;

public class RandomObject : MonoBehaviour 
{
	public GameObject[] objectSet;
	
	public int[] weights;
	public float[] weightMods;
	
	int randomMax;

	// Use this for initialization
	void Start () 
	{
		// Without weights every object is equally likely. With weights the draw range is their
		// sum, and every mod starts at 1.
		if ( weights == null || weights.Length == 0 )
		{
			randomMax = objectSet.Length;
		}
		else
		{
			weightMods = new float[weights.Length];
			
			for ( int i = 0; i < weights.Length; ++i )
			{
				randomMax += weights[i];
				
				weightMods[i] = 1.0f;
			}
		}
	}
	
	public GameObject GetRandomObject()
	{
		int randomResult = Random.Range( 0, randomMax );
		
		if ( weights == null || weights.Length == 0 )
		{
			return objectSet[randomResult];
		}
		
		// Random value is checked against each weight
		// Continuously reduce the result by each weight until
		// it is within a 0 weights range (non-zero) and <= its weight
	
		float workingRdm = randomResult;
	
		int weightIndex = Random.Range( 0, weights.Length );
		
		// With every weight at zero no walk can end, so the random start is taken.
		float total = 0;
		for ( int i = 0; i < weights.Length; ++i )
		{
			total += weights[i] * weightMods[i];
		}
		if ( total == 0 )
		{
			return objectSet[weightIndex];
		}
		
		// The walk starts at a random index and wraps, subtracting weight times mod until the
		// remainder reaches zero on a nonzero weight. Zero weights are skipped. With weights 2,3,
		// result 4 and start 0: 4, then 2, then -1 at index 1.
		while( workingRdm > 0 || ( weights[weightIndex] * weightMods[weightIndex] == 0 )  ) // Should loop back continuously
		{
			workingRdm -= weights[weightIndex] * weightMods[weightIndex];
			
			if ( workingRdm <= 0 && weights[weightIndex] * weightMods[weightIndex] != 0 )
			{
				break;
			}
			
			weightIndex++;
				
			if ( weightIndex >= weights.Length )
			{
				weightIndex = 0;
			}
		}
		
		return objectSet[weightIndex];
	}
	
	public void SetWeightMod( GameObject obj, float mod )
	{
		// weightMods shares indexes with objectSet, so weights must follow objectSet order.
		// randomMax is not recomputed when a mod changes.
		for( int i = 0; i < objectSet.Length; ++i )
		{
			if ( objectSet[i] == obj )
			{
				weightMods[i] = mod;
				break;
			}
		}
	}
}
