public enum PatchStep
{
    Initialize,
    Update,
    Success,
    Fail,
}
