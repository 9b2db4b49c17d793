/*
 * Lists the attribute types this object's transform serves; AttributeHolder.GetAttribute searches
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ModelAttribute : MonoBehaviour
{
    public List<ModelAttributeType> modelAttributeTypes = new List<ModelAttributeType>();
}
