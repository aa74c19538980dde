using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tile 이미지 및 블럭을 관리합니다.
/// </summary>
public class TileManager {
	/// <summary>
	/// Lazily created singleton; the first access builds the hidden storage object.
	/// </summary>
	private static TileManager instance;
	public static TileManager Get { get { if (instance == null) { instance = new TileManager(); } return instance; } }

	GameObject tileStorage;

	List<GameObject> activeTileList = new List<GameObject>();
	Dictionary<string, List<GameObject>> tileList = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// Pooled tiles are kept under an inactive object that survives scene loads, so reparenting
	/// them there hides them.
	/// </summary>
	public TileManager() {
		tileStorage = new GameObject("TileStorage");
		tileStorage.isStatic = true;
		tileStorage.layer = LayerMask.NameToLayer("NGUI");
		tileStorage.SetActive(false);

		GameObject.DontDestroyOnLoad(tileStorage);
	}

	/// <summary>
	/// 타일을 지우는 메소드로, 씬이 전환되지 않도록 설정했지만, 싹다 지우는 처리.
	/// </summary>
	public void DestroyAllTiles() {
		var itor = tileList.GetEnumerator();

		// Destroys every pooled tile but leaves tiles still in the active list untouched.
		while (itor.MoveNext()) {
			for (int i = 0; i < itor.Current.Value.Count; i++) {
				GameObject.Destroy(itor.Current.Value[i]);
			}
			itor.Current.Value.Clear();
		}

		tileList.Clear();
	}

	/// <summary>
	/// Gets tile from tile list and listing it to spawned list
	/// If tile object is not present creates a new one and initilize it.
	/// 타일 object 원본에서 만들어 미리 생성해 놓은 리스트에 정리 보관
	/// </summary>
	public GameObject Show(string strTileName, Transform transformParent) {
		// 지워지기 직전 타일들을 타일리스트에 보관 한 것이다. 그러나, strTileName 를 불러서 타일을 만들지 않고 tileList 의 값을 불러와 사용을 한다는 의미.
		if (tileList.ContainsKey(strTileName) && tileList[strTileName].Count > 0) {
			GameObject newTile = tileList[strTileName][0];
			activeTileList.Add(newTile);
			tileList[strTileName].Remove(newTile);
			newTile.transform.parent = transformParent;
			return newTile;
		}

		// A missing prefab returns null and adds nothing to the active list.
		GameObject tileObject = Resources.Load<GameObject>("Tile/" + strTileName);
		GameObject tile = null;

		if (null != tileObject) {
			tile = GameObject.Instantiate(tileObject, transformParent);
			// The instance is renamed to the prefab name so Hide can pool it under the same key.
			tile.name = strTileName;
			activeTileList.Add(tile);
		}

		return tile;
	}


	/// <summary>
	/// Restores spawned tile object.
	/// 타일의 객체 보관
	/// </summary>
	public void Hide() {
		string strText = string.Empty;
		for (int i = 0; i < activeTileList.Count; i++) {
			activeTileList[i].transform.parent = tileStorage.transform;

			// Names containing these markers share one pool key whatever their suffix.
			if (activeTileList[i].name.Contains("Example_Tile")) { strText = "Example_Tile"; }
			else if (activeTileList[i].name.Contains("TileContainer")) { strText = "TileContainer"; }
			else { strText = activeTileList[i].name; }

			if (tileList.ContainsKey(strText)) {
				tileList[strText].Add(activeTileList[i]);
			}
			else {
				tileList.Add(strText, new List<GameObject>() { activeTileList[i] });
			}
		}

		activeTileList.Clear();
	}
}
