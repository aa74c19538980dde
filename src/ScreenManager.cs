/*
 * Lazily created singleton that switches between the four screen types. ScreenEnter closes the
 * current screen, builds the one for the requested enum value, enters it with the given args and
 * pushes it on a stack. ScreenBack lets the current screen handle a back press and, when that
 * returns true, shows the exit dialog, whose ExitOK result quits the app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MellaNix;
using MellaNix.Native;
using static MellaNix.ELVELIAManager;

public class ScreenManager
{
    static ScreenManager _instance = null;
    ScreenElement m_eScreenElement = ScreenElement.ScreenNone;
    IScreenElement m_cCurrentScreenElement = null;
    Stack<IScreenElement> m_stackScreen = new Stack<IScreenElement>();

    public static ScreenManager Get()
    {
        if (null == _instance)
        {
            _instance = new ScreenManager();
        }
        return _instance;
    }
    #region 사용함수
    public void ScreenEnter(ScreenElement eScreenElement, params object[] args)
    {
        // Entering the screen that is already current does nothing; RestartScreenChange resets
        // this value so the same screen can be entered again.
        if (m_eScreenElement == eScreenElement)
            return;
        m_eScreenElement = eScreenElement;

        if (m_cCurrentScreenElement != null)
            m_cCurrentScreenElement.Close();

        IScreenElement newElement = null;
        switch (eScreenElement)
        {
            case ScreenElement.ScreenIntro:
                newElement = new ScreenIntro();
                break;
            case ScreenElement.ScreenSelectGroup:
                newElement = new ScreenSelectGroup();
                break;
            case ScreenElement.ScreenSelectStage:
                newElement = new ScreenSelectStage();
                break;
            case ScreenElement.ScreenPlay:
                newElement = new ScreenPlay();
                break;
            default:
                break;
        }
        m_cCurrentScreenElement = newElement;
        newElement.Enter(args);
        m_stackScreen.Push(newElement);
    }

    public void ScreenBack()
    {
        if (null == m_cCurrentScreenElement)
            return;
        if (m_cCurrentScreenElement.Back())
        {           
            ELVELIAManager.GetInstance().ShowExitDialog(OnExitCallback);
        }
    }

    public void RestartScreenChange()
    {
        // Clearing both the enum and the current screen means the next ScreenEnter closes nothing
        // and accepts any screen.
        m_eScreenElement = ScreenElement.ScreenNone;
        if (null != m_cCurrentScreenElement)
        {
            m_cCurrentScreenElement.Close();
        }
        m_cCurrentScreenElement = null;
    }
    #endregion

    void OnExitCallback(iELVELIAResultCode result)
    {
        switch (result)
        {
            case iELVELIAResultCode.ExitOK:
                Application.Quit();
                break;
            default:
                break;
        }
    }
}
