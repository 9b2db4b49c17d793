/// <summary>
/// Trap slave that turns on this object's collider when its master fires.
/// </summary>
public class ColliderEnabler : AbstractTrapSlave
{
    public override void ExecutrTrap()
    {
        collider.enabled = true;
    }
}
