/// <summary>
/// Three states numbered 0 to 2, with ComingStraight as the default.
/// </summary>
public enum BackSlidingCopState
{
    ComingStraight,
    Sliding,
    Stopping
}
