/*
 * Asset that stores the list of WeaponInfo entries as serialized data.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[RequireEditor(typeof(WeaponInfoHolder))]
public class WeaponInfoHolder : ScriptableObject
{
    [SerializeField]
    [ViewField]
    public List<WeaponInfo> WeaponInfos ;
}
