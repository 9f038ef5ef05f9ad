/*
 * Builds a grid of element copies under a parent and replaces any previous set. Each copy's local
 * position is its column times one offset plus its row times another.
 */
using UnityEngine;

public class GridInstantiater : MonoBehaviour 
{
	public Transform parentTrans;
	public int tableWidth; //0 = infinite/uniform grid
	public Vector3 normalOffset; 
	public Vector3 nextRowOffset;
	public GameObject gridElement;
	
	GameObject[] gridInstances;
	
	public GameObject[] GridInstances
	{
		get{ return gridInstances; }
		set{ gridInstances = value; }
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public GameObject[] InstantiateElements( int count )
	{
		ClearElements();
	
		gridInstances = new GameObject[count];
		
		int curWidth = 0;
		int curLength = 0;
		
		for ( int i = 0; i < count; ++i )
		{
			// Next length of table
			if ( i != 0 && tableWidth != 0 && i % tableWidth == 0 )
			{
				// A new row starts every tableWidth elements. With a width of 4, element 4 goes to
				// column 0 of row 1. A width of 0 keeps every element on one row.
				curWidth = 0;
				curLength++;
			}
			
			GameObject newObj = (GameObject)Instantiate( gridElement );
			newObj.transform.parent = parentTrans;
			newObj.transform.localScale = Vector3.one;
			
			// Set after parenting, so the position is relative to parentTrans.
			newObj.transform.localPosition = curWidth * normalOffset + curLength * nextRowOffset;
			newObj.transform.localRotation = Quaternion.identity;
			
			gridInstances[i] = newObj;
			
			curWidth++;
		}
		
		return gridInstances;
	}
	
	public void ClearElements()
	{
		if ( gridInstances == null )
		{
			return;
		}
		
		for ( int i = 0; i < gridInstances.Length; ++i )
		{
			Destroy( gridInstances[i] );
		}
		
		// Dropping the array makes a second clear do nothing.
		gridInstances = null;
	}
}
