/*
 * Wraps one tutorial ID; starting it opens the UI_Tutorial popup with that ID and always reports
 * success.
 */
using UnityEngine;

public class TutorialStateBase
{
    db.TutorialID m_tutorialID;

    public TutorialStateBase(db.TutorialID tutorialID) { m_tutorialID = tutorialID; }

    public bool StartTutorial() 
    {
        UIPopupManager.Get.Show("UI_Tutorial", m_tutorialID);
        return true; 
    }

    public bool EndTutorial() { return true; }

    public db.TutorialID GetTutorialID() { return m_tutorialID; }
}
