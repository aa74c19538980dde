/*
 * Drives one page of stage buttons, found as children named Element_0, Element_1 and so on.
 */
using UnityEngine;
using db;

public class StageElements : MonoBehaviour
{
    StageElement[] stageElement;

    private void Awake ()
    {
        stageElement = new StageElement[transform.childCount];
		for (int i = 0; i < transform.childCount; ++i) {
			stageElement [i] = Utility.GetComponent<StageElement> (transform, string.Format("Element_{0}", i));
		}
    }

    public void SetData(GroupType groupType , int index)
    {
        for (int i = 0; i < stageElement.Length; ++i)
        {
            // Stage numbers are 1-based per page: with 10 elements, page index 2 shows stages 21
            // to 30.
            stageElement[i].SetStageInfo(TableStage.Get.GetStage(groupType, index * stageElement.Length + i + 1 ));
        }
    }
}
