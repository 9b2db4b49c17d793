/// <summary>
/// One damage event as published on StaticLifeInteraction.GlobalDamageFeed.
/// </summary>
public class DamageDealPortion
{
    public CharacterStatInteraction SourceStats;
    public CharacterStatInteraction TargetStats;
    public IWeaponInfo UsedWeapon;
    public bool IsCritical;
    public float DamageDealt;
}
