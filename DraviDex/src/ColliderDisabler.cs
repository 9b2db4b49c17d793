/// <summary>
/// Trap slave that turns off this object's collider when its master fires.
/// </summary>
public class ColliderDisabler:AbstractTrapSlave
{
    public override void ExecutrTrap()
    {
        collider.enabled = false;
    }
}
