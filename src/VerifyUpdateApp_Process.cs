/*
 * First start-up step, reached through three OnProcess calls. The first moves Begin to Processing,
 * the second creates GameManager and SoundManager objects where they are missing and sets End, and
 * the third hands control to LoadDataTable.
 */
using UnityEngine;

public class VerifyUpdateApp_Process : IInitializeProcess
{
    public override E_PatchType PatchType { get { return E_PatchType.VerifyUpdateApp; } }

    public VerifyUpdateApp_Process(InitalizeManager initalizeManager) : base(initalizeManager) { }

    #region Process Func

    public override void Init()
    {
        base.Init();
    }

    public override void OnBegin()
    {
        m_state = E_PatchState.Processing;
    }

    public override void EndProcess(string resultText)
    {
        m_initalizeManager.NextStep(E_PatchType.LoadDataTable);
    }

    #endregion

    #region Func

    /// <summary>
    /// AddComponent runs GameManager's Awake at once, so player data and achievements load here,
    /// before the data tables.
    /// </summary>
    public void CreateObject()
    {
        // Each manager is created only when its Get returns null, so an existing instance is not
        // duplicated.
        if(GameManager.Get == null)
        {
            GameObject gameManager = new GameObject("GameManager");
            gameManager.AddComponent<GameManager>();
        }

        if (SoundManager.Get == null)
        {
            GameObject soundManager = new GameObject("SoundManager");
            soundManager.AddComponent<SoundManager>();
        }

        // End makes the next OnProcess call move on to LoadDataTable.
        m_state = E_PatchState.End;
    }

    public override void OnProcess()
    {
        if (E_PatchState.Begin == m_state)
        {
            OnBegin();
        }
        else if (E_PatchState.Processing == m_state)
        {
            CreateObject();
        }
        else if (E_PatchState.End == m_state)
        {
            EndProcess(null);
        }
    }

    #endregion
}
