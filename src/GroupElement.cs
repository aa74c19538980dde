/*
 * Fills one stage-group row of a menu from the stage table and the player's progress. Awake caches
 * the labels, the sprite, the button and the three state panels under Group_Open, Group_Star and
 * Group_Group. SetData then shows cleared and total counts and opens or locks the row by the
 * group's unlockType. StageGroupOpen and StageGroupLock set the button and bar sprite, and a click
 * hides particles and enters the stage select screen through a fade.
 */
using UnityEngine;

public class GroupElement : MonoBehaviour
{
    private UILabel labelTitle;
    private UILabel labelContent;

    private UILabel labelOpenTotal;
    private UILabel labelLockStarTotal;
    private UILabel labelLockGroupTotal;

    private UISprite spriteElement;
    private UIButton buttonElement;

    private Transform transformOpen;
    private Transform transformLockStar;
    private Transform transformLockGroup;

    private void Awake ()
    {
        transformOpen = Utility.GetComponent<Transform>(transform, "Group_Open");
        transformLockStar = Utility.GetComponent<Transform>(transform, "Group_Star");
        transformLockGroup = Utility.GetComponent<Transform>(transform, "Group_Group");

        labelTitle = Utility.GetComponent<UILabel>(transform, "Title");
        labelContent = Utility.GetComponent<UILabel>(transform, "Content");

        labelOpenTotal = Utility.GetComponent<UILabel>(transformOpen, "Total");
        labelLockStarTotal = Utility.GetComponent<UILabel>(transformLockStar, "Total");
        labelLockGroupTotal = Utility.GetComponent<UILabel>(transformLockGroup, "Total");

        spriteElement = GetComponent<UISprite>();
        buttonElement = GetComponent<UIButton>();
    }

    public void SetData(db.GroupType groupType)
    {
        db.DB_StageGroup dbStageGroup = TableStage.Get.GetGroup(groupType);

		labelTitle.text = TableText.Get.GetUIText (dbStageGroup.groupTitle);
		labelContent.text = TableText.Get.GetUIText (dbStageGroup.groupContent);

        int nCount = GameManager.Get.GroupCount(groupType.ToString());
        int nTotal = TableStage.Get.GetStageSize(groupType);

        // Example: 4 cleared of 12 stages shows "4 / 12".
        labelOpenTotal.text = string.Format("{0} / {1}", nCount ,nTotal);

        // An unlock type not listed here leaves the panels and button as they were.
        switch(dbStageGroup.unlockType)
        {
            case db.UnlockType.None:
                StageGroupOpen(nCount, nTotal);
                break;
            case db.UnlockType.Stage_Star:
                // A Stage_Star group opens when the player's total stars are at least
                // unlockCondition.
                if(GameManager.Get.playerInfo.getStarCount >= dbStageGroup.unlockCondition)
                {
                    StageGroupOpen(nCount, nTotal);
                }
                else
                {
                    StageGroupLock();
                    // StageGroupLock hides every panel, so the matching lock panel is shown after
                    // it.
                    Utility.SetVisible(transformLockStar, true);
					labelLockStarTotal.text = TableText.Get.GetUIText ("dailyOpen_Star", "{Number}", dbStageGroup.unlockCondition.ToString());
                }
                break;
            case db.UnlockType.Stage_Group:
                // For Stage_Group, unlockCondition is cast to the group that must be fully cleared
                // before this one opens.
                db.DB_StageGroup dbChecking =  TableStage.Get.GetGroup((db.GroupType)dbStageGroup.unlockCondition);

                int nCheckingCount = GameManager.Get.GroupCount(dbChecking.groupType.ToString());
                int nCheckingTotal = TableStage.Get.GetStageSize(dbChecking.groupType);

                // The required group counts as cleared only when its cleared count equals its
                // stage count.
                if (nCheckingCount == nCheckingTotal)
                {
                    StageGroupOpen(nCount, nTotal);
                }
                else
                {
                    StageGroupLock();
					labelLockGroupTotal.text = TableText.Get.GetUIText ("GroupLockCondition", "{group}" , TableText.Get.GetUIText(dbChecking.groupTitle));
                    Utility.SetVisible(transformLockGroup, true);
                }
                break;
        }

		// The click is wired even for a locked row, whose button is disabled; the screen change
		// runs inside the fade callback while the screen is covered.
		UIEventDelegateUtils.SetOnClick (buttonElement, delegate {
            ParticleManager.Get.Hide();
			FadeController.Instance.StartFadeInOut(delegate  {
                ScreenManager.Get().ScreenEnter(ScreenElement.ScreenSelectStage, groupType);
            });
        });
    }

	private void StageGroupOpen(int count , int total)
	{
		Utility.SetVisible (transformOpen, true);
		Utility.SetVisible (transformLockStar, false);
		Utility.SetVisible (transformLockGroup, false);

		// Both the sprite and the button's normalSprite are set, so the button keeps this look
		// when it returns to its normal state.
		if (count == total) {
			spriteElement.spriteName = "selectstage_bar_02";
			buttonElement.normalSprite = "selectstage_bar_02";
		}
		else {
			spriteElement.spriteName = "selectstage_bar_01";
			buttonElement.normalSprite = "selectstage_bar_01";	
		}
		buttonElement.isEnabled = true;
	}

	private void StageGroupLock()
	{
		Utility.SetVisible (transformOpen, false);
		Utility.SetVisible (transformLockStar, false);
		Utility.SetVisible (transformLockGroup, false);

		// A locked row stays visible but cannot be clicked.
		buttonElement.isEnabled = false;
		spriteElement.spriteName = "selectstage_bar_04";
		buttonElement.normalSprite = "selectstage_bar_04";	
	}
}
