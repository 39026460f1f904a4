// Stand-in for NGUI's BetterList and NGUITools.AddChild.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T> : IEnumerable<T>
{
	private readonly List<T> items = new List<T>();

	public int size {
		get { return items.Count; }
	}

	public T this[int i] {
		get { return items[i]; }
	}

	public void Add(T item)
	{
		items.Add(item);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}
}

public static class NGUITools
{
	/// <summary>
	/// A copy of the prefab under parent, keeping the prefab's name.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		go.transform.SetParent(parent.transform);
		return go;
	}
}
