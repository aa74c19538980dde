/*
 * Runs start-up as a chain of IInitializeProcess steps, one at a time, from Update. CreateInstance
 * builds the manager and registers both processes. After StartPatch sets Progress to Initialize,
 * the next Update switches to Update and enters VerifyUpdateApp, and each later frame calls
 * OnProcess on the current step. A step passes control on by calling NextStep, and the last one
 * calls EndPatch to reach Success. An exception thrown during any Update sets Fail, after which
 * OnUpdate does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region PATCH_ENUM

public enum E_SEVER_PATCH
{
    GAME_STEP,                //게임진입 단계.
    SEVER_CHECK,              //서버점검 단계.
    SEVER_CONNECT,            //서버접속 단계.
    VERIFY_UPDATES,           //업데이트 확인 단계.
    VERIFY_VERSION_APP,       //앱 버전 확인 단계.
    UPDATE_DATA,              //데이터 업데이트 단계.
    LOGIN,                    //로그인 단계.
    PATCH_CHECK,              //패치 확인 단계.
    PATCH_DOWNLOAD,           //패치 다운로드 단계.
    USED_SHARED_LINK_CODE,    //공유링크 코드 입력.
    ALARM_CHECK,              //알람 단계.
    NOTICE_CHECK,             //공지 단계.
    COUPON_CHECK,             //쿠폰 단계.
    BANNER_POPUP_CHECK,       //배너 팝업 단계.
    DONE                      //Main 이동
}

public enum PatchStep
{
    Idle = 0,
    Initialize,
    Update,
    Success,
    Fail
}

#endregion //PATCH_ENUM

public class InitalizeManager : MonoBehaviour
{
    public PatchStep Progress
    {
        // Only this class sets it, through StartPatch, EndPatch and Update.
        get { return progress; }
        private set { progress = value; }
    }

    public float MainProgress
    {
        // Zero before any step; otherwise the summed weights of the step types before the current
        // one.
        get { return (m_currentInitProcess != null) ? (m_currentInitProcess.MainProgress) : (0f); }
    }

    public string MainMessage { get; set; }
    public bool IsSuccessed { get { return (Progress == PatchStep.Success); } }

    private Dictionary<E_PatchType, IInitializeProcess> m_dicInitializeProcesses = new Dictionary<E_PatchType, IInitializeProcess>();
    /// <summary>
    /// Set only by CreateInstance, so Get returns null until that has run.
    /// </summary>
    static InitalizeManager initializeSettingManager;
    private IInitializeProcess m_currentInitProcess;

    private PatchStep progress;

    public InitalizeManager()
    {

    }

    public static InitalizeManager Get()
    {
        return initializeSettingManager;
    }

    public static InitalizeManager CreateInstance()
    {
        // An existing root object with this name makes CreateInstance log an error and return null
        // instead of reusing it.
        GameObject gameObject = GameObject.Find("/InitalizeManager");

        if (gameObject == null)
        {
            gameObject = new GameObject("InitalizeManager");
            initializeSettingManager = gameObject.AddComponent<InitalizeManager>();
            initializeSettingManager.Initialize();
            return initializeSettingManager;
        }
        else
        {
            Debug.LogError("Don't create PatchManager");
        }

        return null;
    }

    private void Initialize()
    {
        // Registration order does not set run order; the chain is fixed by the NextStep calls
        // inside each process. A second process with the same PatchType would make Dictionary.Add
        // throw.
        AddPatchProcess(new VerifyUpdateApp_Process(this));
        AddPatchProcess(new LoadTable_Process(this));
    }

    // Add Patch Process
    private void AddPatchProcess(IInitializeProcess initializeProcess)
    {
        m_dicInitializeProcesses.Add(initializeProcess.PatchType, initializeProcess);
    }

    public void StartPatch()
    {
        // Only sets state; the work starts on the next Update frame.
        Progress = PatchStep.Initialize;
    }

    public void EndPatch()
    {
        Progress = PatchStep.Success;
    }

    #region UPDATE_FUNCTIONS

    void Update()
    {
        try
        {
            OnUpdate();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            // Fail has no case that does work, so no step is retried after an exception.
            Progress = PatchStep.Fail;
        }
    }

    private void OnUpdate()
    {
        switch (Progress)
        {
            case PatchStep.Initialize:
                Progress = PatchStep.Update;

                NextStep(E_PatchType.VerifyUpdateApp);
                    break;
            case PatchStep.Update:
                if (m_currentInitProcess != null)
                {
                    m_currentInitProcess.OnProcess();
                }
                break;
            case PatchStep.Success:
                break;
            case PatchStep.Fail:
                break;
        }
    }

    #endregion

    public void NextStep(E_PatchType nextStep)
    {
        // The indexer throws KeyNotFoundException for an unregistered type; when reached from a
        // step's OnProcess, Update turns that into Fail.
        m_currentInitProcess = GetPatchProcess(nextStep);

        if (m_currentInitProcess != null)
        {
            m_currentInitProcess.Init();
        }
        else
        {
            Debug.LogWarning("[Patch] Failed to enter next step: " + nextStep);
        }
    }

    /// <summary>
    /// 패치 절차를 구하는 함수.
    /// </summary>
    /// <param name="patchType">구할 패치 절차 타입.</param>
    /// <returns>Patch Process.</returns>
    public IInitializeProcess GetPatchProcess(E_PatchType patchType)
    {
        return m_dicInitializeProcesses[patchType];
    }
}

/// <summary>
/// Base for one start-up step, whose m_state runs Begin, then Processing, then End or Fail; the
/// manager calls Init once on entry and OnProcess every frame after.
/// </summary>
public abstract class IInitializeProcess
{
    public abstract E_PatchType PatchType { get; }

    protected readonly InitalizeManager m_initalizeManager;
    protected E_PatchState m_state;

    public IInitializeProcess(InitalizeManager initalizeManager)
    {
        m_initalizeManager = initalizeManager;
    }

    #region Func

    // 타입별 비중 가중치.
    private float PatchTypeWeight(E_PatchType type)
    {
        // Types without a case weigh 0.
        switch (type)
        {
            case E_PatchType.VerifyUpdateApp: return 0.1f;

            case E_PatchType.LoadDataTable: return 0.4f;
        }

        return 0f;
    }

    private float PatchTypeProgress(E_PatchType type)
    {
        float progress = 0.0f;

        // Sums the weights of each enum value from None up to but not including type, so a step's
        // progress marks where it starts; LoadDataTable's own 0.4 is never added.
        for(E_PatchType nType = E_PatchType.None; nType < type; nType++)
        {
            progress += PatchTypeWeight(nType);
        }

        return progress;
    }

    #endregion

    #region PROCESS

    public virtual float MainProgress { get { return PatchTypeProgress(this.PatchType); } }

    public virtual void Init()
    {
        m_state = E_PatchState.Begin;
        // Sets the status text by looking up the step's enum name in the UI text table.
        m_initalizeManager.MainMessage = TableText.Get.GetUIText(this.PatchType.ToString());
    }

    public virtual void OnBegin()
    {
        m_state = E_PatchState.Processing;
    }

    public virtual void OnProcess()
    {
        // The base only moves Begin to Processing; subclasses override this to reach End and call
        // EndProcess.
        if (E_PatchState.Begin == m_state)
        {
            OnBegin();
        }
    }

    /// <summary>
    /// Each subclass decides here whether to call NextStep or EndPatch.
    /// </summary>
    public abstract void EndProcess(string resultText);

    public virtual void FailProcess()
    {
        m_state = E_PatchState.Fail;
    }

    #endregion
}
