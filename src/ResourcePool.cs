/*
 * Keeps pools of prefab instances loaded from Resources by path, all parented under a shared
 * ResourcePool object. Warmup must run for a resource before Fetch. Fetch activates an inactive
 * instance and records it as on land, or, when all are active, it recycles the longest-active one.
 * ReturnManually deactivates a given instance, and Destroy destroys every instance and empties the
 * shared dictionaries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class ResourcePool
{
	/// <summary>
	/// Maps each instance back to its resource path so ReturnManually can find its pool.
	/// </summary>
	public static Dictionary<GameObject, string> resourceTypes = new Dictionary<GameObject, string>();
	public static Dictionary<string, List<PooledObject>> allObjects = new Dictionary<string, List<PooledObject>>();
	/// <summary>
	/// Active instances per resource, oldest first; Fetch appends to the end and recycles from
	/// index 0.
	/// </summary>
	public static Dictionary<string, List<PooledObject>> objectsOnLand = new Dictionary<string, List<PooledObject>>();
	public static GameObject poolContainer = null;
	public class PooledObject {
		public string name;
		public GameObject fish;
		public bool onLand;
	}

	public static void Warmup(string pResource, int pCount)
	{
		poolContainer = GameObject.Find("ResourcePool");
		if (poolContainer == null)
		{
			poolContainer = new GameObject("ResourcePool");
		}
		poolContainer.transform.position = Vector3.one;
		if (!allObjects.ContainsKey(pResource))
		{
			allObjects[pResource] = new List<PooledObject>();
			objectsOnLand[pResource] = new List<PooledObject>();
		}
		// Only the shortfall is created: with 3 existing and pCount 5, two objects named
		// pResource_0 and pResource_1 are added. A pCount at or below the current size creates
		// none.
		int count = (pCount - allObjects[pResource].Count);
		for (int i = 0; i < count; ++i)
		{
			GameObject go = GameObject.Instantiate(Resources.Load(pResource)) as GameObject;
			resourceTypes[go] = pResource;
			go.name = pResource + "_" + i;
			go.transform.parent = poolContainer.transform;
			PooledObject item = new PooledObject{name = pResource, fish = go};
			allObjects[pResource].Add(item);
			DisableResource(item);
		}
	}

	public static GameObject Fetch(string pResource, Vector3 pPosition, Quaternion pOrientation, Transform pParent = null)
	{
		// The dictionary indexer throws if Warmup was never called for pResource.
		PooledObject item = allObjects[pResource].Find(p => {return !p.onLand;});
		if (item == null)
		{
			// Every instance is active, so the oldest one is taken over; it is deactivated first
			// so the enable below restarts it.
			item = objectsOnLand[pResource][0];
			objectsOnLand[pResource].RemoveAt(0);
			DisableResource(item);
		}
		GameObject newFish = item.fish;
		newFish.transform.parent = pParent;
		newFish.transform.rotation = pOrientation;
		newFish.transform.position = pPosition;

		EnableResource(item);
		objectsOnLand[pResource].Add(item);

		return newFish;
	}
	static void DisableResource(PooledObject pObject)
	{
		// The assignment sets onLand and passes the same false value to the activation call in one
		// step.
		pObject.fish.SetActiveRecursively(pObject.onLand = false);
	}
	static void EnableResource(PooledObject pObject)
	{
		pObject.fish.SetActiveRecursively(pObject.onLand = true);
	}

	public static void ReturnManually(GameObject go)
	{
		var name = resourceTypes[go];
		PooledObject po = allObjects[name].Find(p => p.fish == go);
		objectsOnLand[name].Remove(po);
		po.onLand = false;
		DisableResource(po);
	}
	public static void Destroy()
	{
		D.Log("DESTROYING RESOURCE POOL");
		foreach (var pool in allObjects.Values) {
			foreach (var po in pool) {
				GameObject.Destroy(po.fish);
			}
		}
		resourceTypes.Clear();
		allObjects.Clear();
		objectsOnLand.Clear();
	}
}
