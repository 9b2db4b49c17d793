/// <summary>
/// Empty class with no members, so it holds no state or behaviour.
/// </summary>
public class BaseStatModifiers
{}
