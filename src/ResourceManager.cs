/*
 * Loads assets from Resources in two ways. The two Get...Res methods build a folder/name path and
 * load on every call without caching. Load and LoadAtles fill name-keyed caches of prefabs and
 * sprites, which Get and GetAtles read and the Remove methods trim.
 */
using UnityEngine;
using System.Collections.Generic;


public class ResourceManager : MonoSingleton<ResourceManager> {
	private Dictionary<string, GameObject> _cache = new Dictionary<string, GameObject>();
	private Dictionary<string, Sprite> _cacheAtles = new Dictionary<string, Sprite>();
	
	/// <summary>
	/// E.g. ("MagicClothes", "g1_c_tran_1") loads MagicClothes/g1_c_tran_1; a missing asset gives
	/// null.
	/// </summary>
	public Sprite GetSpriteRes(string folder, string spriteName){
		string path = Strings.Instance.sbBuilder().AppendFormat("{0}/{1}",folder,spriteName).ToString();
		return Resources.Load<Sprite>(path);
	}
	
	public GameObject GetPrefabRes(string folder, string prefabName){
		string path = Strings.Instance.sbBuilder().AppendFormat("{0}/{1}",folder,prefabName).ToString();
		return Resources.Load<GameObject>(path);
	}

	public void Load(string subfolder) {
		foreach (Object o in Resources.LoadAll(subfolder)) {
			GameObject g = o as GameObject;
			// A later asset with the same name overwrites the earlier entry.
			_cache[g.name] = g;
		}
	}

	/// <summary>
	/// The indexer throws KeyNotFoundException for a name that was never loaded or has already been
	/// removed.
	/// </summary>
	public GameObject Get(string key) {
		return _cache[key];
	}

	public void Remove(params string[]keys) {
		for (int i = 0; i < keys.Length; i++) {
			string key = keys[i];
			_cache.Remove(key);
		}
	}

	public void RemoveAll() {
		_cache.Clear();
	}

	// 버프 Atles
	public void LoadAtles(string subfolder) {
		foreach (Object o in Resources.LoadAll<Sprite>(subfolder) ) {
			Sprite s = o as Sprite;
			_cacheAtles[s.name] = s;
		}
	}

	public Sprite GetAtles(string key) {
		return _cacheAtles[key];
	}

	public void RemoveAtles(params string[]keys) {
		for (int i = 0; i < keys.Length; i++) {
			string key = keys[i];
			_cacheAtles.Remove(key);
		}
	}
}
