/*
 * Stores a skin's unlock and acquisition state by name.
 */
namespace DraviDex.Save
{
    public interface ISkinSaveData
    {
        string Name { get; set; }

        bool Unlocked { get; set; }

        bool Acquired { get; set; }
    }
}
