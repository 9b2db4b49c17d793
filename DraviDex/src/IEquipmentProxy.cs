/*
 * Exposes the current skin and primary weapon names and raises property change notifications.
 */
using System.ComponentModel;

public interface IEquipmentProxy : INotifyPropertyChanged
{
    #region Public Properties
    string Skin { get; }

    string PrimaryWeapon { get; }
    #endregion
}
