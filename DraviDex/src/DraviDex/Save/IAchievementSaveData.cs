/*
 * Stores an achievement's progress as a string key and an int amount.
 */
namespace DraviDex.Save
{
    public interface IAchievementSaveData
    {
        string Key { get; set; }

        int Amount { get; set; }
    }
}
