/// <summary>
/// Two values: WTF is 0 and Angry is 1.
/// </summary>
public enum WTFAngryType 
{
    WTF,
    Angry
}
