/*
 * Holds the player's two weapon slots and skin as reactive fields, so every assignment goes
 * through a field's Set. EquipWeapon pushes the current primary into the secondary slot and
 * ValidateWeapon fills empty slots from the default properties. Skin falls back to DefaultSkin on
 * both read and write.
 */
using System.Linq.Expressions;
using DraviDex.Data;
using BRARIMEX.Payments;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using UnityEngine;

namespace DraviDex.Player
{
    public class PlayerEquipment : ReactiveObject, IPlayerEquipment
    {
        readonly ReactiveField<IWeaponData> mPrimaryWeapon;
        readonly ReactiveField<IWeaponData> mSecondaryWeapon;
        readonly ReactiveField<ISkinData> mSkin;

        public PlayerEquipment()
        {
            // Bind ties each field to its property expression; the fields are readonly and
            // assigned once here.
            mPrimaryWeapon = Bind(() => PrimaryWeapon);
            mSecondaryWeapon = Bind(() => SecondaryWeapon);
            mSkin = Bind(() => Skin);
        }

        public IWeaponData DefaultPrimaryWeapon { get; set; }

        public IWeaponData DefaultSecondaryWeapon { get; set; }

        public ISkinData DefaultSkin { get; set; }

        public IWeaponData PrimaryWeapon
        {
            get { return mPrimaryWeapon.Value; }
            set { mPrimaryWeapon.Set(value); }
        }

        public IWeaponData SecondaryWeapon
        {
            get { return mSecondaryWeapon.Value; }
            set { mSecondaryWeapon.Set(value); }
        }

        public ISkinData Skin
        {
            get { return mSkin.Value ?? DefaultSkin; }
            // Assigning null stores DefaultSkin instead, and reads also fall back, so Skin is null
            // only while DefaultSkin is null.
            set { mSkin.Set(value ?? DefaultSkin); }
        }

        /// <summary>
        /// With equip true the weapon becomes primary; with false it is removed from whichever slot
        /// holds it.
        /// </summary>
        public void EquipWeapon(IWeaponData weapon, bool equip = true)
        {
            if (equip)
            {
                if (PrimaryWeapon == null)
                {
                    PrimaryWeapon = weapon;
                }
                else
                {
                    // The old primary moves down and the old secondary is dropped: primary A,
                    // secondary B, equipping C gives primary C, secondary A.
                    SecondaryWeapon = PrimaryWeapon;
                    PrimaryWeapon = weapon;
                }
            }
            else
            {
                if (weapon == PrimaryWeapon)
                {
                    // Removing the primary promotes the secondary: primary A, secondary B,
                    // removing A gives primary B and an empty secondary.
                    PrimaryWeapon = SecondaryWeapon;
                    SecondaryWeapon = null;
                }

                if (weapon == SecondaryWeapon)
                {
                    SecondaryWeapon = null;
                }
            }
        }

        public void SwapWeapon()
        {
            var swap = PrimaryWeapon;
            PrimaryWeapon = SecondaryWeapon;
            SecondaryWeapon = swap;
        }

        /// <summary>
        /// Fills only empty slots; equipped weapons are left alone.
        /// </summary>
        public void ValidateWeapon()
        {
            if (PrimaryWeapon == null)
            {
                PrimaryWeapon = DefaultPrimaryWeapon;
            }
            if (SecondaryWeapon == null)
            {
                SecondaryWeapon = DefaultSecondaryWeapon;
            }
        }
    }
}
