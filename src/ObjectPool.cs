using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses deactivated instances of prefabs instead of creating new ones.
/// </summary>
public static class ObjectPool
{
	private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// Reactivates a pooled instance of the prefab, or instantiates a new one, at the given place.
	/// </summary>
	public static Object PoolInstantiate(this MonoBehaviour owner, GameObject prefab, Vector3 position,
		Quaternion rotation, Transform parent)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}
		// Instances destroyed elsewhere (e.g. by a scene change) are dropped.
		pool.RemoveAll(i => i == null);
		var instance = pool.Find(i => !i.activeSelf);
		if (instance == null)
		{
			instance = Object.Instantiate(prefab);
			pool.Add(instance);
		}
		instance.transform.SetParent(parent, false);
		instance.transform.position = position;
		instance.transform.rotation = rotation;
		instance.SetActive(true);
		return instance;
	}

	/// <summary>
	/// Deactivates the instance after the delay, so it can be reused.
	/// </summary>
	public static void PoolDestroy(this MonoBehaviour owner, GameObject instance, float delay)
	{
		if (delay > 0)
		{
			owner.StartCoroutine(DeactivateLater(instance, delay));
		}
		else
		{
			instance.SetActive(false);
		}
	}

	private static IEnumerator DeactivateLater(GameObject instance, float delay)
	{
		yield return new WaitForSeconds(delay);
		instance.SetActive(false);
	}
}
