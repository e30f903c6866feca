/// <summary>
/// Four states; Following is 0 and so the default value.
/// </summary>
public enum FollowingCopState
{
    Following,
    Busted,
    CopsEvadedGoingBack,
    CopsEvaded
}
