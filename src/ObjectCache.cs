using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of one prefab's instances made by the Factory. Instances destroyed by the engine (a
/// level load) compare equal to null and are dropped from the pool when seen.
/// </summary>
public class ObjectCache
{
	public GameObject prefab;

	/// <summary>
	/// The room a pool counts its active share against, as a pool made ahead to this size would.
	/// </summary>
	public int size = 20;

	/// <summary>
	/// The instance that Factory.Destroy is putting away: no longer counted as active.
	/// </summary>
	public GameObject leaving;

	List<GameObject> instances = new List<GameObject>();

	public ObjectCache(GameObject prefab)
	{
		this.prefab = prefab;
	}

	/// <summary>
	/// Fraction of the pool's room (size, or the live instances when there are more) that is
	/// active: 5 active in a room of 20 gives 0.25, an empty pool 0.
	/// </summary>
	public float GetPercentActive()
	{
		DropDestroyed();

		if (instances.Count == 0)
			return 0.0f;

		int active = 0;
		for (int i = 0; i < instances.Count; i++)
		{
			if (instances[i].activeSelf && instances[i] != leaving)
				active++;
		}

		return (float)active / Mathf.Max(size, instances.Count);
	}

	/// <summary>
	/// An inactive instance ready for reuse, or null when every instance is in use.
	/// </summary>
	public GameObject GetInactive()
	{
		DropDestroyed();

		for (int i = 0; i < instances.Count; i++)
		{
			if (!instances[i].activeSelf)
				return instances[i];
		}

		return null;
	}

	public void Add(GameObject instance)
	{
		instances.Add(instance);
	}

	public bool Contains(GameObject instance)
	{
		DropDestroyed();

		for (int i = 0; i < instances.Count; i++)
		{
			if (instances[i] == instance)
				return true;
		}

		return false;
	}

	void DropDestroyed()
	{
		for (int i = instances.Count - 1; i >= 0; i--)
		{
			if (instances[i] == null)
				instances.RemoveAt(i);
		}
	}
}
