/*
 * Serializable settings for a SubSpawner: the candidate prefabs and the seconds to wait before
 * spawning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SubSpawnerEntry
{
    [SerializeField]
    public List<GameObject> SpawnElements;
    [SerializeField]
    public float Delay;
}
