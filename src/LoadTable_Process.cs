/*
 * Second start-up step. Its first OnProcess starts a coroutine on the manager that waits for
 * TableLoader's asynchronous loading and marks the step End when loading finishes. The next
 * OnProcess then finishes start-up with EndPatch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using db;

public class LoadTable_Process : IInitializeProcess
{
    public override E_PatchType PatchType { get { return E_PatchType.LoadDataTable; } }

    public LoadTable_Process(InitalizeManager initalizeManager) : base(initalizeManager) { }

    #region Process Func

    public override void Init()
    {
        base.Init();
    }

    public override void OnBegin()
    {
        // Set before the coroutine starts so later frames do not start loading again while it
        // runs.
        m_state = E_PatchState.Processing;

        m_initalizeManager.StartCoroutine(LoadScript());
    }

    public override void EndProcess(string resultText)
    {
        m_initalizeManager.EndPatch();
    }

    IEnumerator LoadScript()
    {
        // Runs on the manager because this class is not a MonoBehaviour and cannot start
        // coroutines itself.
        yield return m_initalizeManager.StartCoroutine(TableLoader.AllScriptLoadAsync_Internal());

        m_state = E_PatchState.End;
    }

    public override void OnProcess()
    {
        if (E_PatchState.Begin == m_state)
        {
            OnBegin();
        }
        else if (E_PatchState.End == m_state)
        {
            // EndPatch sets Success, and the manager stops calling OnProcess, so this runs once.
            EndProcess(null);
        }
    }

    #endregion
}
