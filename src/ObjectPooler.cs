using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of the pooled prefabs (the thieves) to hand out; a copy goes back to the
/// pool when it is deactivated.
/// </summary>
public class ObjectPooler : MonoBehaviour {
	public static ObjectPooler Instance{ get; private set; }

	[System.Serializable]
	public class ObjectPoolItem {
		public GameObject objectToPool;	//The prefab; its tag is the pool's tag
		public int amountToPool;
	}

	public List<ObjectPoolItem> itemsToPool = new List<ObjectPoolItem> ();

	private List<GameObject> pooledObjects = new List<GameObject> ();

	private void Awake(){
		Instance = this;
	}

	void Start () {
		foreach (ObjectPoolItem item in itemsToPool) {
			for (int i = 0; i < item.amountToPool; i++) {
				GameObject obj = Instantiate (item.objectToPool);
				obj.SetActive (false);
				pooledObjects.Add (obj);
			}
		}
	}

	//An inactive copy with that tag, or null when all of them are out
	public GameObject GetPooledObject (string tag) {
		foreach (GameObject obj in pooledObjects) {
			if (!obj.activeInHierarchy && obj.tag == tag) {
				return obj;
			}
		}
		return null;
	}
}
