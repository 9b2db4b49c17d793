/*
 * Stores equipped items as names, not as data objects.
 */
namespace DraviDex.Save
{
    public interface IEquipmentSaveData
    {
        string PrimaryWeapon { get; set; }

        string SecondaryWeapon { get; set; }

        string Skin { get; set; }
    }
}
