/*
 * Looks up a transform by attribute type. GetAttribute scans ModelAttributes in list order and
 * returns the transform of the first entry whose type list contains the requested type, so an
 * earlier entry wins when several list the same type.
 */
using System.Collections.Generic;
using UnityEngine;
    public class AttributeHolder : MonoBehaviour
    {
        public List<ModelAttribute> ModelAttributes = new List<ModelAttribute>();

        public Transform GetAttribute(ModelAttributeType pModelAttributeType)
        {
            for (int i = 0; i < ModelAttributes.Count; i++)
            {
                var modelAttributeTypes = ModelAttributes[i].modelAttributeTypes;

                for (int j = 0; j < modelAttributeTypes.Count; j++)
                {
                    if (modelAttributeTypes[j] == pModelAttributeType)
                    {
                        return ModelAttributes[i].transform;
                    }
                }
            }

            // Null when no entry lists the type, which includes an empty ModelAttributes list.
            return null;
        }
    }
