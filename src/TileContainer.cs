/*
 * Keeps a stack of tiles placed on one spot and drives their animations by whether the stack count
 * is odd or even. AddTile reuses the child Default tile and adds it through ContainerIn, and
 * ContainerOut removes and releases a given tile; both then call CheckTile. GetImageName reports
 * the top tile's sprite when the count is odd.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileContainer : MonoBehaviour {
	UISprite spriteShadow;
	List<Tile> listTile = new List<Tile>();
	Tile tileDefault;

	void Awake() {
		spriteShadow = Utility.GetComponent<UISprite>(transform, "Shadow");
		tileDefault = Utility.GetComponent<Tile>(transform, "Default");
	}

	public void ShowHideShadow(bool isShowShadow, string strTileName = "") {
		spriteShadow.spriteName = strTileName;
		spriteShadow.MakePixelPerfect();

		Utility.SetVisible(spriteShadow, isShowShadow);
	}

	public void AddTile(string strSpriteName) {
		SetDefaultTile(true);
		tileDefault.SetImage(strSpriteName);
		ContainerIn(tileDefault);
	}

	public void SetDefaultTile(bool isActive) { tileDefault.gameObject.SetActive(isActive); }

	public void ClearTileList() {
		listTile.Clear();
	}

	public void ContainerIn(Tile tile) {
		ShowHideShadow(false);
		listTile.Add(tile);
		CheckTile(true);
	}

	public void ContainerOut(Tile tile) {
		if (listTile.Remove(tile)) {
			tile.ReleaseTile();
			CheckTile(false);
		}
	}

	/// <summary>
	/// With an even count every tile is hidden, except that after an add the top one gets
	/// SetDisable; e.g. after a second ContainerIn, index 0 is hidden and index 1 is disabled. With
	/// an odd count only the top tile animates: SetPut after an add, SetWakeUP after a removal.
	/// </summary>
	public void CheckTile(bool bFirst) {
		if (listTile.Count % 2 == 0) {
			for (int i = 0; i < listTile.Count; i++) {
				if (i + 1 == listTile.Count && bFirst) {
					listTile[i].SetDisable();
				}
				else {
					Utility.SetVisible(listTile[i].transform, false);
				}
			}
		}
		else if (bFirst) {
			listTile[listTile.Count - 1].SetPut();
		}
		else {
			listTile[listTile.Count - 1].SetWakeUP();
		}
	}

	public string GetImageName() {
		// An even count, including zero, yields the fixed name Tile_00.
		if (listTile.Count % 2 == 0) { return "Tile_00"; }
		return listTile[listTile.Count - 1].SpriteName();
	}

	/// <summary>
	/// 계단을 오른 뒤 Check 된 Animation 을 Idle 시킨다. 
	/// </summary>
	public void LastBlockIdle() {
		if (listTile.Count > 0) {
			listTile[listTile.Count - 1].SetFinish();
		}
	}

}
