/*
 * Declares E_PatchState with four members and E_PatchType with five, both numbered from zero.
 */
using UnityEngine;

public enum E_PatchState
{
    Begin,
    Processing,
    End,
    Fail,
}

public enum E_PatchType
{
    None,
    VerifyUpdateApp,
    LoadDataTable,
    Loading
    , Patch_End
}
