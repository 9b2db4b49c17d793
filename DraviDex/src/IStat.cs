/// <summary>
/// One stat entry: its type, current value and level.
/// </summary>
public interface IStat
{
    #region Public Properties
    StatType StatType { get; }

    float Value { get; }

    int Level { get; }
    #endregion
}
