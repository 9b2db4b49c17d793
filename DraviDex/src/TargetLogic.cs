/// <summary>
/// A trap callback taking the trap's id, and named targeting rules from player only to player when
/// visible.
/// </summary>
public delegate void TrapTrigger(int pTrapId);

public enum TargetLogic
{
    None,
    PlayerOnly,
    TowerOnly,
    PlayerThenTower,
    PlayerIfVisible
}
