/*
 * Exit prompt result codes: ExitOK is zero and ExitCancel is one.
 */
namespace MellaNix.Native
{
    public enum iELVELIAResultCode
    {
        ExitCancel = 1,
        ExitOK = 0
    }
}
