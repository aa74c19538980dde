/*
 * Lazily created singleton that keeps one TutorialStateBase per known tutorial ID, plus a flag
 * that allows only one tutorial to run at a time. StartTutorial shows a tutorial's UI when it is
 * not yet recorded in the player's tutorialState. EndTutorial records it, clears the flag and
 * saves. The screens read the flag through GetTutorialStart to ignore back presses.
 */
using System.Collections.Generic;

public class TutorialManager
{
    static TutorialManager _instance = null;

    public bool tutorialTileMove { get; set; }

    Dictionary<db.TutorialID, TutorialStateBase> tutorialStateBase = null;

    bool tutorialStarted = false;

    public TutorialManager()
    {
        if (tutorialStateBase == null)
            tutorialStateBase = new Dictionary<db.TutorialID, TutorialStateBase>();
        else
            tutorialStateBase.Clear();
        // Only the nine IDs registered here can be started; StartTutorial indexes this dictionary,
        // which throws for any other ID.
        TutorialStateBase temp = new TutorialStateBase(db.TutorialID.Start_Lobby);     
        tutorialStateBase.Add(temp.GetTutorialID(), temp);
        
        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_01);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);

        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_02);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);

        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_03);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);

        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_04);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);

        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_05);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);

        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_06);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);

        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_07);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);

        temp = new TutorialStateBase(db.TutorialID.Starter_Stage_40);
        tutorialStateBase.Add(temp.GetTutorialID(), temp);
    }

    public static TutorialManager Get
    {
        get
        {
            if (_instance == null)
                _instance = new TutorialManager();
            return _instance;
        }
    }

    public bool GetTutorialStart()
    {
        return tutorialStarted;
    }

    public bool StartTutorial(db.TutorialID tutorialID) 
    {
        if (tutorialStarted)
            return false;

        // Completion is stored under the ID's enum name, so a tutorial already recorded there is
        // skipped and returns false without setting the flag.
        if (!GameManager.Get.playerInfo.tutorialState.ContainsKey(tutorialID.ToString()))
        {
            tutorialStarted = true;
            return tutorialStateBase[tutorialID].StartTutorial();
        }
        return false;
    }

    public void EndTutorial(db.TutorialID tutorialID)
    {
        tutorialStarted = false;
        // Dictionary.Add throws on an existing key, so each ID must end only once per saved state.
        GameManager.Get.playerInfo.tutorialState.Add(tutorialID.ToString(), true);
        // Finishing the last tutorial grants the starting hint count, sends UpdateHintCount to
        // listeners and logs the grant.
        if (tutorialID == db.TutorialID.Starter_Stage_40)
        {
            GameManager.Get.playerInfo.hint_Count += TableSettings.Get.InitHintCount;

            EventManager.Get.SendGameEvent(GameEventType.UpdateHintCount);
            AnalyticsManager.Get.EventAnalyticItemGet("Tutorial", TableSettings.Get.InitHintCount);
        }
        GameManager.Get.SavePlayerInfo();
    }
}
