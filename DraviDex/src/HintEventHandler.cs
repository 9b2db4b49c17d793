/// <summary>
/// A handler type that turns a hint on or off for a target and its stats, plus enums naming hint
/// queue modes and hint targets.
/// </summary>
public delegate void HintEventHandler(HintTargetType pHintTargetType, CharacterStatInteraction pTargetStats, bool pOnOff);

public enum HintTargetQueueType
{
    None,
    Consecutive,
    Parralel
}

public enum HintTargetType
{
    None,
    DefendTower,
    AttackBoss,
    DestroyDoor
}
