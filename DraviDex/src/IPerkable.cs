/// <summary>
/// Everything a perk can do to a character: point and percent heals, tower heals, vampirism and
/// invulnerability switches, skull application, and speed and damage changes. The change methods
/// take the perk info, a bool operation flag and an optional percentage that defaults to zero.
/// </summary>
public interface IPerkable
{
    #region Public Properties
    int SkullAmount { get; }
    #endregion

    #region Public Methods
    void CharacterHeal(int pHealth);

    void CharacterPercentualHeal(int pHealth);

    void TowerHeal(int pHealth);

    void ChangeMovementSpeed(PerkInfo pPerkInfo, bool pOperation, int pByPercentage = 0);

    void ChangeAttackSpeed(PerkInfo pPerkInfo, bool pOperation, int pByPercentage = 0);

    void SwitchVampirism(bool pState, int pLifesteal);

    void DamageAmplifier(PerkInfo pPerkInfo, bool pOperation, int pByPercentage = 0);

    void SwitchInvulreability(bool pState);

    /// <summary>
    /// Applies skull to the character.
    /// </summary>
    /// <param name="pSkullAmount">Skeletons to make</param>
    void ApplySkull(int pSkullAmount);
    #endregion
}
