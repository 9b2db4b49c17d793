/// <summary>
/// Delegates taking a character's stat interaction for death and respawn, and static fields holding
/// wrapped player health and skull values that any code can read or assign.
/// </summary>
public delegate void PlayerDeath(CharacterStatInteraction pCharacterStatInteraction);
public delegate void PlayerRespawn(CharacterStatInteraction pCharacterStatInteraction);

public static class PlayerValueStorage
{
    public static SimpleWrapper<float> Hp;
    public static SimpleWrapper<int> Skulls;
}
