public interface ILifeStats
{
    #region Public Properties
    float Health { get; }
    #endregion

    #region Public Methods
    /// <summary>
    /// Both heal methods return the amount healed, capped at the health missing, through the out
    /// parameter.
    /// </summary>
    void ReceiveHeal(float pHp, out float pHeathValue);

    void ReceivePercentualHeal(int pPercents, out float pHeathValue);

    /// <summary>
    /// Call this method every time someone receives a damage and deduct from his/her health.
    /// </summary>
    /// <param name="pHp">Damage points.</param>
    /// <param name="pInvulDependant">True if this damage stands depending on player's invulnerability status. If false skull damage will be thus shown.</param>
    /// <returns>true if the damage was applied, false if invulnerability blocked it.</returns>
    bool ReceiveDamage(float pHp, bool pInvulDependant);


    bool Invulnreability { get; }

    /// <summary>
    /// The property has no setter, so invulnerability changes only through this method.
    /// </summary>
    void SetInvulnreability(bool pState);

    bool IsDead { get; }

    float Score { get; set; }

    /// <summary>
    /// Brings character back to live on full Hp.
    /// </summary>
    void Resurrect();
    #endregion
}
