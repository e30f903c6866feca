/// <summary>
/// Four states in declared order, with Waiting as default 0.
/// </summary>
public enum FrontSlidingCopState
{
    Waiting,
    WaitingToSlide,
    Sliding,
    Stopping
}
