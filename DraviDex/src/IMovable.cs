/// <summary>
/// Exposes a single read-only movement speed.
/// </summary>
public interface IMovable
{
    #region Public Properties
    float MovementSpeed { get; }
    #endregion
}
