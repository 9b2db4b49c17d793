/*
 * Stores a stat's level by name.
 */
namespace DraviDex.Save
{
    public interface IStatSaveData
    {
        string Name { get; set; }

        int Level { get; set; }
    }
}
