/*
 * Stores a weapon's unlock and acquisition state by name.
 */
namespace DraviDex.Save
{
    public interface IWeaponSaveData
    {
        string Name { get; set; }

        bool Unlocked { get; set; }

        bool Acquired { get; set; }
    }
}
