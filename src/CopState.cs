/// <summary>
/// Six cop states in declared order, with InitialRecording as default 0.
/// </summary>
public enum CopState
{
    InitialRecording,
    GetBack,
    Following,
    Fallback,
    Busted,
    CopsEvaded
}
