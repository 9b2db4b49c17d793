/*
 * Exposes look and movement vectors and an attack flag, announcing changes through
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using UnityEngine;

public interface IPlayerInput : INotifyPropertyChanged
{
    #region Public Properties
    Vector2 LookVector { get; }

    Vector2 MovementVector { get; }

    bool Attacking { get; }
    #endregion
}
