/*
 * Holds one stage's number, group, prefab name and daily flag.
 */
using UnityEngine;

public class StageInfo {
	public int number;
	public db.GroupType groupType;
	public string prefabName;
	public bool isDaily;
}
