using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools objects per prefab: Instantiate reuses an inactive instance of the prefab or clones a new
/// one, and Destroy only deactivates, after sending OnFactoryDestroy.
/// </summary>
public static class Factory
{
	static List<ObjectCache> caches = new List<ObjectCache>();

	/// <summary>
	/// Places an inactive pooled instance of prefab at position and rotation and activates it, or
	/// clones a new one into the pool when all are in use.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if (prefab == null)
			return null;

		ObjectCache cache = GetCacheFromPrefab(prefab);
		if (cache == null)
		{
			cache = new ObjectCache(prefab);
			caches.Add(cache);
		}

		GameObject obj = cache.GetInactive();
		if (obj == null)
		{
			obj = (GameObject)Object.Instantiate(prefab, position, rotation);
			cache.Add(obj);
		}
		else
		{
			// A reused instance goes back to the scene root like a fresh clone.
			obj.transform.parent = null;
			obj.transform.position = position;
			obj.transform.rotation = rotation;
		}

		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Sends OnFactoryDestroy first, since an inactive object gets no messages, then deactivates
	/// the object so its pool can reuse it. Objects the Factory did not make are deactivated too.
	/// </summary>
	public static void Destroy(GameObject obj)
	{
		if (obj == null)
			return;

		// Its pool counts it as put away while it is told, so what it reports leaves it out.
		ObjectCache cache = GetCacheFromInstance(obj);
		if (cache != null)
			cache.leaving = obj;

		obj.SendMessage("OnFactoryDestroy");
		obj.SetActive(false);

		if (cache != null)
			cache.leaving = null;
	}

	/// <summary>
	/// The pool of prefab, or null when the Factory has never made one.
	/// </summary>
	public static ObjectCache GetCacheFromPrefab(GameObject prefab)
	{
		DropDestroyed();

		for (int i = 0; i < caches.Count; i++)
		{
			if (caches[i].prefab == prefab)
				return caches[i];
		}

		return null;
	}

	/// <summary>
	/// The pool holding instance, or null when the Factory did not make it.
	/// </summary>
	public static ObjectCache GetCacheFromInstance(GameObject instance)
	{
		if (instance == null)
			return null;

		DropDestroyed();

		for (int i = 0; i < caches.Count; i++)
		{
			if (caches[i].Contains(instance))
				return caches[i];
		}

		return null;
	}

	/// <summary>
	/// Pools whose prefab was destroyed by a level load are dropped.
	/// </summary>
	static void DropDestroyed()
	{
		for (int i = caches.Count - 1; i >= 0; i--)
		{
			if (caches[i].prefab == null)
				caches.RemoveAt(i);
		}
	}
}
