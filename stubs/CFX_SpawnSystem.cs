// Stand-in for the effects pool of a particle effects pack (CFX_SpawnSystem): a real pool of
// instances of each prefab, handed out in turn.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
	const int poolSize = 10;
	static readonly Dictionary<GameObject, (List<GameObject> items, int next)> pools = new Dictionary<GameObject, (List<GameObject>, int)> ();

	public static GameObject GetNextObject (GameObject sourceObj, bool activateObject = true)
	{
		if (!pools.TryGetValue (sourceObj, out var pool))
			pool = (new List<GameObject> (), 0);
		if (pool.items.Count < poolSize)
			pool.items.Add (Instantiate (sourceObj));
		GameObject o = pool.items [pool.next % pool.items.Count];
		pools [sourceObj] = (pool.items, pool.next + 1);
		o.SetActive (activateObject);
		return o;
	}
}
