/*
 * Declares an empty serializable PerkStorage and a serializable pairing of a perk GameObject with
 * its PerkInfo.
 */
using System;
using Ninject;
using UnityEngine;


[Serializable]
public class PerkStorage
{ 
}

[Serializable]
public class PerkStorageElement
{
    public GameObject PerkGameObject;

    public PerkInfo perkInfoComponent;
}
