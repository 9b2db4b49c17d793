/// <summary>
/// Read-only base stats, plus a pair of calls that change one stat for a given changer object and
/// change it back.
/// </summary>
public interface IBaseStats
{
    #region Public Methods

    float Vitality { get; }

    float Speed { get; }

    float Agility { get; }

    float Critical { get; }

    float Protection { get; }

    float Damage { get; }

    void ChangeStat(object pChanger, StatType pStatType, float pValue);

    void ChangeStatBack(object pChanger, StatType pStatType);
    #endregion
}
