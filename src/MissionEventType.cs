/// <summary>
/// Nineteen event kinds; Unspecified is 0, so an unset value reads as Unspecified.
/// </summary>
public enum MissionEventType
{
    Unspecified,
    CollectInGameplay,
    Score,
    DistanceCovered,
    JumpOn,
    JumpOff,
    CollectFromMysteryBox,
    Spend,
    Buy,
    Unlock,
    Consume,
    Revive,
    Stay,
    Evade,
    Busted,
    Hit,
    FinishRace,
    RunStart,
    RunEnd
}
