/*
 * Describes the player's equipped weapons and skin, with change notification.
 */
using System.ComponentModel;

using DraviDex.Data;


namespace DraviDex.Player
{
    public interface IPlayerEquipment : INotifyPropertyChanged
    {
        /// <summary>
        /// Both weapon slots are get-only here, so they change only through EquipWeapon and
        /// SwapWeapon, while Skin is set directly.
        /// </summary>
        IWeaponData PrimaryWeapon { get; }

        IWeaponData SecondaryWeapon { get; }

        ISkinData Skin { get; set; }


        void ValidateWeapon();

        /// <summary>
        /// When equip is left out, it is true.
        /// </summary>
        void EquipWeapon(IWeaponData weapon, bool equip = true);

        void SwapWeapon();
    }
}
