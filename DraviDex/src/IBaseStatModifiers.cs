/// <summary>
/// Read-write float modifiers for maximum health, speed, agility, critical and protection.
/// </summary>
public interface IBaseStatModifiers
{
    #region Public Properties
    float MaxHpModifier { get; set; }

    float SpeedModifier { get; set; }

    float AgilityModifier { get; set; }

    float CriticalModifier { get; set; }

    float ProtectionModifier { get; set; }
    #endregion
}
